using UnityEngine;
using GameRules;

/// <summary>
/// Helper class holding static experience calculations.
/// </summary>
public static class GameHelper
{
    public const float MOD_XP_MULTI = 0.05f;
    public const float MOD_XP_VICTORY_DEC = 0.25f;

    /// <summary>
    /// Gets the xp from multiplayer.
    /// </summary>
    /// <returns>The xp from multiplayer.</returns>
    /// <param name="playerScore">Player score.</param>
    /// <param name="playerGrade">Player grade.</param>
    /// <param name="opponentGrade">Opponent grade.</param>
    public static float GetXpFromMultiplayer(float playerScore, int playerGrade, int opponentGrade)
    {
        float xpMulti = 0f;
        float multi = GameHelper.MOD_XP_MULTI;

        // An opponent grade of 0 yields no experience. Otherwise a lower-graded player gains and a
        // higher-graded one loses: grades 2 vs 6 with score 100 give 4 * 0.05 * 100 = 20, and
        // reversed give -20.
        if (opponentGrade != 0)
        {
            xpMulti = (opponentGrade - playerGrade) * multi * playerScore;
        }

        return xpMulti;
    }

    /// <summary>
    /// Gets the xp from victory.
    /// </summary>
    /// <returns>The xp from victory.</returns>
    /// <param name="victory">Victory.</param>
    /// <param name="playerScore">Player score.</param>
    public static float GetXpEarned(ScenarioVictory victory, float playerScore)
    {
        float xpVictory = 0f;

        // Never negative: a score under the victory score gives 0; score 150 over victory score
        // 100 gives 50.
        if (victory.Score > playerScore)
        {
            xpVictory = 0f;
        }
        else
        {
            xpVictory = playerScore - victory.Score;
        }

        return xpVictory;
    }

    /// <summary>
    /// Gets the xp from victory type.
    /// </summary>
    /// <returns>The xp from victory type.</returns>
    /// <param name="victoryType">Victory type.</param>
    /// <param name="playerScore">Player score.</param>
    public static float GetXpFromVictoryType(ScenarioLogic.EndGameType victoryType, float playerScore)
    {
        float xpVictoryType = 0f;

        // Only a STRATEGIC end gives a bonus, a quarter of the score: 200 gives 50.
        switch (victoryType)
        {
            case ScenarioLogic.EndGameType.Decisive_victory:
                xpVictoryType = GameHelper.MOD_XP_VICTORY_DEC * playerScore;
                break;
            default:
                xpVictoryType = 0f;
                break;
        }

        return xpVictoryType;
    }

}
