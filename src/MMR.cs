/*
 * Elo-style rating math. TransRat maps a rating to 10^(rating/400) and ExpRat gives R1's expected
 * score against R2. The AdjRat functions add K times (actual minus expected), with K at 32, 16 or
 * 8 for two, three or four players.
 */
using UnityEngine;

public static class MMR
{

    public static float twosKVAL = 32;
    public static float threesKVAL = 16;
    public static float foursKVAL = 8;

    public static float TransRat(float rating)
    {
        return Mathf.Pow(10, rating / 400);
    }

    public static float ExpRat(float R1, float R2)
    {
        return (TransRat(R1) / (TransRat(R1) + TransRat(R2)));
    }

    /// <summary>
    /// status is the actual result; for example, equal ratings give an expected score of 0.5, so a
    /// win (1) adds 16.
    /// </summary>
    public static float AdjRat2(int P1Rat, int P2Rat, float status)
    {
        return P1Rat + twosKVAL * (status - ExpRat(P1Rat, P2Rat));
    }
    public static float AdjRat3(int P1Rat, int P2Rat, float status)
    {
        return P1Rat + threesKVAL * (status - ExpRat(P1Rat, P2Rat));
    }
    public static float AdjRat4(int P1Rat, int P2Rat, float status)
    {
        return P1Rat + foursKVAL * (status - ExpRat(P1Rat, P2Rat));
    }
}
