using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared math and random helpers; several methods are extensions, so import this class to use
/// them.
/// </summary>
public static class MathUtils
{
	/// <summary>
	/// squareDistanceFromCenter is the squared world-space distance, so callers needing the real
	/// distance must take its square root.
	/// </summary>
	public delegate void ForEachNodeInsideCircleCallback( int nodeX, int nodeY, float squareDistanceFromCenter );

	public delegate void MapPositionToIndexes1DCallback( int mappedIndex0, int mappedIndex1, float coefficient0, float coefficient1 );

	public delegate void MapPositionToIndexes2DCallback( int mappedIndexX0, int mappedIndexX1, int mappedIndexY0, int mappedIndexY1,
		float coefficientX0, float coefficientX1, float coefficientY0, float coefficientY1 );

	public const float Rad360 = 2 * Mathf.PI;
	public const float Rad180 = Rad360 * 0.5f;
	public const float Rad90 = Rad360 * 0.25f;

	/// <summary>
	/// Converts a 2D array of the shape Array[x, y] into a 1D array of shape Array[x * lengthY + y]
	/// </summary>
	public static int Get1DIndexFrom2D( int x, int y, int lengthY )
	{
		// The layout is row-major with y contiguous: x = 2, y = 3, lengthY = 5 gives 13. Nothing
		// checks bounds, so y must stay below lengthY or it lands on the next x.
		return x * lengthY + y;
	}

	/// <summary>
	/// Gets a value from inside a 1D array using coordinates from a 2D one
	/// </summary>
	public static T GetValue2D<T>( this T[] array, int x, int y, int lengthY )
	{
		return array[Get1DIndexFrom2D( x, y, lengthY )];
	}

	/// <summary>
	/// Sets a value inside a 1D array using coordinates from a 2D one
	/// </summary>
	public static void SetValue2D<T>( this T[] array, int indexD0, int indexD1, int lengthD1, T value )
	{
		// This uses the same layout as Get1DIndexFrom2D, so GetValue2D with the same lengthY reads
		// these values back.
		array[indexD0 * lengthD1 + indexD1] = value;
	}

	/// <summary>
	/// Maps a position into two consecutive indexes on the interval [0, maxIndex].
	/// Interpolation coefficients for each of the indexes are also set, so that you can just
	/// retrieve the two values and apply a linear interpolation between them using the retrieved
	/// values.
	/// </summary>
	public static void MapPositionToIndexes1D( float position, float maxPosition, int maxIndex,
		out int mappedIndex0, out int mappedIndex1, out float coefficient0, out float coefficient1 )
	{
		// Clamping keeps both indexes inside [0, maxIndex] even for positions outside the range.
		position = Mathf.Clamp( position, 0, maxPosition );
		// Example: position 3, maxPosition 10 and maxIndex 4 give 1.2, so indexes 1 and 2 with
		// coefficients 0.8 and 0.2.
		float mappedIndex = position * maxIndex / maxPosition; // A value between 0 and maxIndex
		mappedIndex0 = (int)mappedIndex;
		// At position == maxPosition both indexes equal maxIndex and coefficient1 is 0.
		mappedIndex1 = Mathf.Min( mappedIndex0 + 1, maxIndex );
		coefficient1 = mappedIndex - mappedIndex0; // The interpolation coefficient. As position approximates or matches mappedIndex1, this value tends to 1
		coefficient0 = 1 - coefficient1; // As position approximates or matches mappedIndex0, this value tends to 1
	}

	public static void MapPositionToIndexes1D( float position, float maxPosition, int maxIndex, MapPositionToIndexes1DCallback callback )
	{
		int mappedIndex0, mappedIndex1;
		float coefficient0, coefficient1;
		MapPositionToIndexes1D( position, maxPosition, maxIndex, out mappedIndex0, out mappedIndex1, out coefficient0, out coefficient1 );
		callback( mappedIndex0, mappedIndex1, coefficient0, coefficient1 );
	}

	public static void MapPositionToIndexes2D( float positionX, float positionY, float maxPositionX, float maxPositionY, int maxIndexX, int maxIndexY,
		out int mappedIndexX0, out int mappedIndexX1, out int mappedIndexY0, out int mappedIndexY1,
		out float coefficientX0, out float coefficientX1, out float coefficientY0, out float coefficientY1 )
	{
		// Each axis is mapped on its own. In Interpolate2D the X1 coefficient weights value1x and
		// the Y1 coefficient weights valuex1.
		MapPositionToIndexes1D( positionX, maxPositionX, maxIndexX, out mappedIndexX0, out mappedIndexX1, out coefficientX0, out coefficientX1 );
		MapPositionToIndexes1D( positionY, maxPositionY, maxIndexY, out mappedIndexY0, out mappedIndexY1, out coefficientY0, out coefficientY1 );
	}

	public static void MapPositionToIndexes2D( float positionX, float positionY, float maxPositionX, float maxPositionY, int maxIndexX, int maxIndexY,
		MapPositionToIndexes2DCallback callback )
	{
		int mappedIndexX0, mappedIndexX1, mappedIndexY0, mappedIndexY1;
		float coefficientX0, coefficientX1, coefficientY0, coefficientY1;
		MapPositionToIndexes2D( positionX, positionY, maxPositionX, maxPositionY, maxIndexX, maxIndexY,
			out mappedIndexX0, out mappedIndexX1, out mappedIndexY0, out mappedIndexY1,
			out coefficientX0, out coefficientX1, out coefficientY0, out coefficientY1 );
		callback( mappedIndexX0, mappedIndexX1, mappedIndexY0, mappedIndexY1, coefficientX0, coefficientX1, coefficientY0, coefficientY1 );
	}

	/// <summary>
	/// Performs bilinear interpolation between four values, and the final return is a value
	/// between value00 and value11. Given some coordinates (x0, y0)
	/// which result in these four coefficients, then value00 is the value you'd get from calling this function
	/// with (x, y) = (x0 + 0, y0 + 0) exactly. The other three values have the same relation from their respective
	/// coordinates
	/// </summary>
	public static float Interpolate2D( float value00, float value01, float value10, float value11,
		float coefX0, float coefX1, float coefY0, float coefY1 )
	{
		// When the coefficients come from MapPositionToIndexes2D, each pair sums to 1, so four
		// equal corner values return that same value.
		return coefY0 * ( value00 * coefX0 + value10 * coefX1 ) + coefY1 * ( value01 * coefX0 + value11 * coefX1 );
	}

	/// <summary>
	/// Same as float Interpolate2D, but interpolates each component of the vector separately
	/// </summary>
	public static Vector2 Interpolate2D( Vector2 value00, Vector2 value01, Vector2 value10, Vector2 value11,
		float coefX0, float coefX1, float coefY0, float coefY1 )
	{
		return new Vector2(
			Interpolate2D( value00.x, value01.x, value10.x, value11.x, coefX0, coefX1, coefY0, coefY1 ),
			Interpolate2D( value00.y, value01.y, value10.y, value11.y, coefX0, coefX1, coefY0, coefY1 )
		);
	}

	/// <summary>
	/// Same as float Interpolate2D, but interpolates each component of the vector separately
	/// </summary>
	public static Vector3 Interpolate2D( Vector3 value00, Vector3 value01, Vector3 value10, Vector3 value11,
		float coefX0, float coefX1, float coefY0, float coefY1 )
	{
		return new Vector3(
			Interpolate2D( value00.x, value01.x, value10.x, value11.x, coefX0, coefX1, coefY0, coefY1 ),
			Interpolate2D( value00.y, value01.y, value10.y, value11.y, coefX0, coefX1, coefY0, coefY1 ),
			Interpolate2D( value00.z, value01.z, value10.z, value11.z, coefX0, coefX1, coefY0, coefY1 )
		);
	}

	/// <summary>
	/// Imagine instances of 'Agent's scattered in a 2D field, forming a grid of coordinates (x, y).
	/// Then nodesSeparation is the distance from each agent from its neighbours.
	/// This is a for each loop that executes its action for each and every agent that falls
	/// inside a circle of a certain radius as centered on the current position
	/// </summary>
	public static void ExecuteForEachNodeInsideCircle( Vector2 circleCenter, float circleRadius,
		float nodesSeparation, int nodeCountX, int nodeCountY, ForEachNodeInsideCircleCallback action )
	{
		// This is the circle's diameter in node units; added to the minimum, it gives the circle's
		// bounding square.
		float radiusFromCenterToNext = circleRadius * 2 / nodesSeparation; // How many agents fit from one side of the circle to the other one

		float min_X_AsAgentUnits = ( circleCenter.x - circleRadius ) / nodesSeparation; // How many agents to the right is the left-most bound of the circle
		float min_Y_AsAgentUnits = ( circleCenter.y - circleRadius ) / nodesSeparation; // How many agents to the top is the bottom-most bound of the circle

		float max_X_AsAgentUnits = min_X_AsAgentUnits + radiusFromCenterToNext;
		float max_Y_AsAgentUnits = min_Y_AsAgentUnits + radiusFromCenterToNext;

		// The minimum is rounded up and the maximum truncated, keeping only nodes inside the
		// bounding square. Example: center (5, 5), radius 2, separation 1 gives x and y from 3 to
		// 7.
		int iX = Mathf.CeilToInt( min_X_AsAgentUnits );
		int iY = Mathf.CeilToInt( min_Y_AsAgentUnits );
		int maxX = (int)max_X_AsAgentUnits;
		int maxY = (int)max_Y_AsAgentUnits;

		// This skips circles whose bounding square lies entirely outside the grid.
		bool atLeastOneNodeFitsInCircle = ( iX < nodeCountX && maxX >= 0 ) && ( iY < nodeCountY && maxY >= 0 );

		if( atLeastOneNodeFitsInCircle ) // Is at least 1 agent is contained inside the circle?
		{
			// Clamping to the grid means callbacks only receive indexes within [0, nodeCount - 1].
			iX = Mathf.Max( iX, 0 );
			iY = Mathf.Max( iY, 0 );
			maxX = Mathf.Min( maxX, nodeCountX - 1 );
			maxY = Mathf.Min( maxY, nodeCountY - 1 );

			// Node (x, y) sits at (x, y) * nodesSeparation. Comparing squared distances avoids a
			// square root per node.
			float radiusSquared = circleRadius * circleRadius;

			for( int x = iX; x <= maxX; x++ )
			{
				for( int y = iY; y <= maxY; y++ )
				{
					// Distance components squared
					float distanceFromCenterSquare = Vector2.SqrMagnitude( circleCenter - new Vector2( x, y ) * nodesSeparation );
					// The comparison is inclusive, so nodes exactly on the edge are reported.
					if( distanceFromCenterSquare <= radiusSquared )
					{
						action.Invoke( x, y, distanceFromCenterSquare );
					}
				}
			}
		}
	}

	/// <summary>
	/// Given a value in [oldRangeStart, oldRangeEnd], converts it into [newRangeStart, newRangeEnd]
	/// </summary>
	public static float ConvertRangeUnclamped( float value, float oldRangeStart, float oldRangeEnd, float newRangeStart, float newRangeEnd )
	{
		// Example: 5 in [0, 10] maps to 50 in [0, 100]. Values outside the old range extrapolate,
		// and equal old bounds divide by zero.
		return ( ( value - oldRangeStart ) * ( newRangeEnd - newRangeStart ) ) / ( oldRangeEnd - oldRangeStart ) + newRangeStart;
	}

	/// <summary>
	/// Given a value in [oldRangeStart, oldRangeEnd], converts it into [newRangeStart, newRangeEnd]
	/// </summary>
	public static float ConvertRangeClamped( float value, float oldRangeStart, float oldRangeEnd, float newRangeStart, float newRangeEnd )
	{
		float unclampedResult = ConvertRangeUnclamped( value, oldRangeStart, oldRangeEnd, newRangeStart, newRangeEnd );
		// The new range may be reversed, and then newRangeEnd is the lower bound. Example: 15 in
		// [0, 10] mapped to [1, 0] gives 0.
		if( newRangeStart < newRangeEnd )
		{
			return unclampedResult > newRangeEnd ? newRangeEnd : unclampedResult < newRangeStart ? newRangeStart : unclampedResult;
		}
		return unclampedResult < newRangeEnd ? newRangeEnd : unclampedResult > newRangeStart ? newRangeStart : unclampedResult;
	}

	public static float GetAngleRadiansSmallestPositiveEquivalent( float angle )
	{
		// C# % keeps the dividend's sign, so negative results are shifted up into [0, Rad360).
		angle %= Rad360;
		return angle < 0 ? angle + Rad360 : angle;
	}

	public static float GetAngleDegreesSmallestPositiveEquivalent( float angle )
	{
		// Example: -90 % 360 is -90, which is returned as 270.
		angle %= 360;
		return angle < 0 ? angle + 360 : angle;
	}

	public static float GetSmallerPositiveAngleRadiansDifference( float angleA, float angleB )
	{
		// The result lies in [0, Rad180] whichever order the angles are given.
		float angleDiff = GetAngleRadiansSmallestPositiveEquivalent( angleA - angleB );
		return angleDiff > Rad180 ? Rad360 - angleDiff : angleDiff;
	}

	public static float GetSmallerPositiveAngleDegreesDifference( float angleA, float angleB )
	{
		float angleDiff = GetAngleDegreesSmallestPositiveEquivalent( angleA - angleB );
		// Example: 350 and 10 differ by 340, which is reported as 20.
		return angleDiff > 180 ? 360 - angleDiff : angleDiff;
	}

	/// <summary>
	/// Similar to Mathf.LerpUnclamped but the lerp happens by using the smallest
	/// angle difference between the two lerped angles. The goal is to make a dial
	/// turn smoothly on the closest-to-new-value direction
	/// </summary>
	public static float LerpAngleRadiansToCloserUnclamped( float angle0, float angle1, float coef )
	{
		angle0 = GetAngleRadiansSmallestPositiveEquivalent( angle0 );
		angle1 = GetAngleRadiansSmallestPositiveEquivalent( angle1 );

		// This piece of code makes the lerp happen between angles
		// that differ in less than 180 degrees (3.14 radians),
		// so that the dial is forcibly turned to the closest zone
		// to where the new numbers are
		if( Mathf.Abs( angle0 - angle1 ) > Rad180 )
		{
			// Moving the larger angle down a full turn brings the gap under half a turn. The
			// result can be negative and is not normalized.
			if( angle0 > angle1 )
			{
				angle0 -= Rad360;
			}
			else
			{
				angle1 -= Rad360;
			}
			return Mathf.LerpUnclamped( angle0, angle1, coef );
		}
		return Mathf.LerpUnclamped( angle0, angle1, coef );
	}

	/// <summary>
	/// Similar to Mathf.LerpUnclamped but the lerp happens by using the smallest
	/// angle difference between the two lerped angles. The goal is to make a dial
	/// turn smoothly on the closest-to-new-value direction
	/// </summary>
	public static float LerpAngleDegreesToCloserUnclamped( float angle0, float angle1, float coef )
	{
		angle0 = GetAngleDegreesSmallestPositiveEquivalent( angle0 );
		angle1 = GetAngleDegreesSmallestPositiveEquivalent( angle1 );

		// This piece of code makes the lerp happen between angles
		// that differ in less than 180 degrees (3.14 radians),
		// so that the dial is forcibly turned to the closest zone
		// to where the new numbers are
		if( Mathf.Abs( angle0 - angle1 ) > 180 )
		{
			// Example: 350 and 10 become -10 and 10, so coef 0.5 yields 0 rather than 180.
			if( angle0 > angle1 )
			{
				angle0 -= 360;
			}
			else
			{
				angle1 -= 360;
			}
			return Mathf.LerpUnclamped( angle0, angle1, coef );
		}
		return Mathf.LerpUnclamped( angle0, angle1, coef );
	}

	/// <summary>
	/// In a vector of (x, y, z) coordinates, given the length (distance to the origin) of
	/// the vector, and supposing you already know the values of the other two coordinates,
	/// you can get the third one
	/// </summary>
	public static float GetThirdVectorCoordinate( float length, float coordA, float coordB )
	{
		// Only the non-negative root is returned. Mathf.Sqrt gives NaN when the other two
		// coordinates exceed length. Example: length 3 with coordinates 2 and 1 gives 2.
		return Mathf.Sqrt( length * length - coordA * coordA - coordB * coordB );
	}

	/// <summary>
	/// Rotates the targetRotation so that the referenceRotation will look exactly the same
	/// as the original targetRotation. This is so that you can compensate the rotations
	/// of, say, a parent object, so that the child won't get any rotation when
	/// rotating the parent object
	/// </summary>
	public static Quaternion GetRelativeRotationFrom( this Quaternion targetRotation, Quaternion referenceRotation )
	{
		// This returns r with targetRotation * r == referenceRotation. The operand order matters
		// because quaternion multiplication does not commute.
		return Quaternion.Inverse( targetRotation ) * referenceRotation;
	}

	/// <summary>
	/// Given a non-negative index, numbers inside [0, collectionLength] just get a
	/// direct mapping, whereas numbers outside that range will loop
	/// and be converted into their valid equivalent. This is so you can iterate a sequence
	/// from one direction, and once you are about to go out of bounds, the iteration
	/// automatically restarts from the original index
	/// </summary>
	public static int GetWrappedIndex( int index, int collectionLength )
	{
		// C# % keeps the sign, so -1 with length 5 gives 4. A zero length throws
		// DivideByZeroException.
		int modIndex = index % collectionLength;
		return modIndex >= 0 ? modIndex : collectionLength + modIndex;
	}

	/// <summary>
	/// Given a non-negative offset, values inside [0, max - min] just get a
	/// direct mapping, whereas numbers outside that range will loop
	/// and be converted into their valid equivalent. This is so you given a value, you
	/// obtain a sort of modulus version of it, restricted to [min, max]. This is so you can
	/// iterate a sequence from one direction, and once you are about to go out of bounds,
	/// the iteration automatically restarts from the original value
	/// </summary>
	public static float GetWrappedValue( float value, float min, float max )
	{
		float range = max - min;
		// The second modulo handles values below min. Example: -1 with min 0 and max 10 gives 9.
		return ( ( ( value - min ) % range ) + range ) % range + min;
	}

	/// <summary>
	/// Calculates the average value for a collection
	/// </summary>
	public static float CalculateAverage( float[] values )
	{
		// An empty array yields 0 / 0, which is NaN for floats.
		float sum = 0f;
		for( int i = 0; i < values.Length; i++ )
		{
			sum += values[i];
		}
		return sum / values.Length;
	}

	/// <summary>
	/// Calculates the average value for a collection. Better values will come from what's placed in front
	/// </summary>
	public static float CalculateWeightedAverage( float[] values, int biggestWeightIndex, int weightDecreaseDirection )
	{
		float sum = 0f;
		int sumWeights = 0;
		int countWeights = 0;
		int weightIndex = biggestWeightIndex;
		// Weights run from values.Length down to 1. Example: 3 values starting at index 2 with
		// direction -1 weight indexes 2, 1, 0 by 3, 2, 1. Wrapping lets any start index reach
		// every element.
		int currentWeight = values.Length;

		// Walks the data in the given direction, decreasing the weight at each step
		while( countWeights < values.Length )
		{
			sum += currentWeight * values[GetWrappedIndex( weightIndex, values.Length )];
			sumWeights += currentWeight;
			countWeights++;
			weightIndex += weightDecreaseDirection;
			currentWeight--;
		}

		return sum / sumWeights;
	}

	/// <summary>
	/// Given time in seconds, splits it out in minutes and seconds
	/// </summary>
	public static void SplitTimeToMS( float timeInSeconds, out int minutes, out float seconds )
	{
		// The cast truncates toward zero: 125.5 gives 2 minutes and 5.5 seconds.
		minutes = (int)( timeInSeconds / 60f );
		seconds = timeInSeconds - minutes * 60;
	}

	/// <summary>
	/// Returns either 1 or -1 randomly
	/// </summary>
	public static int GetRandomSign()
	{
		// Integer Random.Range excludes its maximum, so it yields 0 or 1, which maps to -1 or 1.
		return UnityEngine.Random.Range( 0, 2 ) * 2 - 1;
	}

	// Fisher-Yates shuffle for IList collections.
	public static void Shuffle<T>( this IList<T> collection )
	{
		int count = collection.Count;
		for( int n = count - 1; n >= 1; n-- )
		{
			// The integer maximum is exclusive, so n + 1 allows an element to stay in place. Index
			// 0 needs no swap.
			int k = UnityEngine.Random.Range( 0, n + 1 );
			T value = collection[n];
			collection[n] = collection[k];
			collection[k] = value;
		}
	}

	/// <summary>
	/// Gets 'amount' random numbers that all belong to [0, sum], and whose sum
	/// equals exactly 'sum'
	/// </summary>
	public static void GetPositiveRandomNumbersWithSum( int amount, int sum, List<int> outNumbers )
	{
		outNumbers.Clear();
		// Each drawn number is a cut point inside [0, sum). Sorting them lets the differences
		// split sum into amount parts.
		for( int i = 0; i < amount - 1; i++ )
		{
			outNumbers.Add( UnityEngine.Random.Range( 0, sum ) );
		}
		outNumbers.Sort();

		// Example: amount 3, sum 10 and cuts 2 and 7 give 2, 5 and then 3.
		int prevNumber = 0;
		for( int i = 0; i < outNumbers.Count; i++ )
		{
			int currentNumber = outNumbers[i];
			outNumbers[i] = outNumbers[i] - prevNumber;
			prevNumber = currentNumber;
		}

		// The last part closes the total; with amount 1 it is sum itself.
		outNumbers.Add( sum - prevNumber );
	}

	/// <summary>
	/// Given the birth date and the current date, calculates how many years old the person is
	/// </summary>
	public static int CalculateAge( DateTime birthDate, DateTime currentDate )
	{
		int age = currentDate.Year - birthDate.Year;

		// The birthday of the current year hasn't been reached yet
		if( currentDate.Month < birthDate.Month || ( currentDate.Month == birthDate.Month && currentDate.Day < birthDate.Day ) )
		{
			// Example: someone born on 29 February has not reached their birthday on 28 February
			// of a later year, but has on 1 March.
			age--;
		}

		return age;
	}
}
