/*
 * Tracks which achievements one player has reached and keeps a shared table of display texts.
 * LoadAchievements fills the static table with Add, so a second call throws on the duplicate keys,
 * and only five codes get a text. An instance keeps a reference to the dictionary passed in, not a
 * copy, so Accomplish writes into the caller's dictionary. Codes with no entry read as not
 * accomplished.
 */
using System.Collections.Generic;

namespace GameRules
{
    public class WBAchievements
    {

        public enum AchievementsCode : short
        {
            UnknownAchievement = 0,
            // General achievements
            WBMember = 1,

            // Normandy achivements
            NormandyOwner = 10,
            NormandyAlliesVictory = 11,
            NormadyAxisVictory = 12,

            // Austerlitz achivements
            AusterlitzOwner = 20,
            AusterlitzGreatArmyVictory = 21,
            AusterlitzAlliesVictory = 22,
            
            // Kippur achivements
            KippurOwner = 30,
            KippurIsraelVictory = 31,
            KippurCoalitionVictory = 32
        };

        private Dictionary<AchievementsCode,bool> PlayerAchievement = new Dictionary<AchievementsCode,bool>();
        public static Dictionary<AchievementsCode,string> AchievementList = new Dictionary<AchievementsCode, string>();

        public static void LoadAchievements()
        {
            AchievementList.Add(AchievementsCode.WBMember, "Welcome to Wars & Battles");

            AchievementList.Add(AchievementsCode.NormandyOwner, "You purchased Normandy's battle");
            AchievementList.Add(AchievementsCode.AusterlitzOwner, "You purchased Austerlitz's battle");

            AchievementList.Add(AchievementsCode.NormandyAlliesVictory, "You defeated Axis Forces");
            AchievementList.Add(AchievementsCode.AusterlitzGreatArmyVictory, "You defeated Allies Forces");
        }

        public WBAchievements(Dictionary<AchievementsCode,bool> playerAchievements)
        {
            PlayerAchievement = playerAchievements;
        }

        /// <summary>
        /// A true entry is added only when the code is absent, so an existing entry stays as it is,
        /// even if it is false.
        /// </summary>
        public void Accomplish(AchievementsCode code)
        {
            bool accomplished = false;
            
            if(!PlayerAchievement.TryGetValue(code,out accomplished))
            {
                PlayerAchievement.Add(code, true);
            }
        }

        /// <summary>
        /// TryGetValue leaves false for absent codes, so those report not accomplished.
        /// </summary>
        public bool IsAccomplished(AchievementsCode code)
        {
            bool accomplished = false;
            
            PlayerAchievement.TryGetValue(code,out accomplished);

            return accomplished;
        }

    }
}
