/*
 * Serializable pairing of an integer amount with its weight.
 */
using UnityEngine;

[System.Serializable]
public class CoinWeight
{
    public int amount, weight;
}
