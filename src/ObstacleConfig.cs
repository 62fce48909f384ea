/*
 * Asset listing obstacle waves, each holding its start wave number, a minimum and maximum obstacle
 * count, and the obstacle objects it uses.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "obstacleConfig", menuName = "Obstacle Configuration")]
public class ObstacleConfig : ScriptableObject
{
    public List<ObstacleWave> obstacleWaves;
}

[System.Serializable]
public class ObstacleWave
{
    public int startWave;
    public int minObstacles;
    public int maxObstacles;
    public GameObject[] obstacles;
}
