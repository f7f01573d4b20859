/*
 * Static combat formulas for movement, range and stun checks.
 */
using UnityEngine;

public class BattleAlgorithms : MonoBehaviour {

    public static int CalculateMovementModifier(int tilesMoved, int tilesJumped)
    {
        // Each term is truncated separately: 3 moved and 1 jumped gives 7 + 5 = 12.
        return (int)(tilesMoved * 2.5f) + (int)(tilesJumped * 5.0f);
    }

    public static int CalculateMovementPenalty(int tilesMoved, int tilesJumped)
    {
        return tilesMoved + tilesJumped * 2;
    }

    public static int CalculateRangeModifier(Tile start, Tile end, int rangeMod)
    {
        int dist = Tile.GetDistance(start, end);
        dist *= rangeMod;
        // Zero or negative products give 0.
        if (dist > 0)
            return dist;
        return 0;
    }

    public static bool CheckStun(int dmgTaken, int pilotingSkill)
    {
        Debug.Log("Damage taken: " + dmgTaken);
        // Below 50 damage, no stun is possible.
        if (dmgTaken < 50)
            return false;
        Debug.Log("STUNNED");
        // For example, 60 damage with skill 20 gives 40 + 30 − 10 = 60. Range(1,101) returns
        // 1–100, so that is a 60% chance.
        int fRate = 40 + (dmgTaken - 30) - pilotingSkill / 2;
        if (Random.Range(1,101) <= fRate)
        {
            return true;
        }
        return false;
    }
}
