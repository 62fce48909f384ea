/*
 * Timed open animation; the onFinished callback may be omitted, since it defaults to null.
 */
using System;

public interface IDialogOpenAnimation
{
	float Duration { get; }
	void StartAnimation( Action onFinished = null );
}
