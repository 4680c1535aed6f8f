/*
 * Reads a quest definition: caption ids, achievement id, active, first and loop flags, priority,
 * clear value, gem reward, star, category and a clear type. Base Load runs first, then each key is
 * read by direct cast, so a missing key or a differently boxed value throws. The clear type string
 * is mapped to an enum by a private converter.
 */
using System.Collections.Generic;

namespace Res
{
    public class Quest : Data
    {
        public bool _loop;
        public bool _first;
        public bool _active;

        public int _priority;
        public int _clearValue;
        public int _rewardGem;
        public int _star;

        public int _category;

        public QuestClearType _clearType;

        public string _nameCaptId;
        public string _descCaptId;
        public string _achievementId;

        public override void Load(object obj)
        {
            base.Load(obj);
            Dictionary<string, object> jsonLoad = (Dictionary<string, object>)obj;

            _nameCaptId = (string)jsonLoad["nameCaptId"];
            _descCaptId = (string)jsonLoad["descCaptId"];
            _achievementId = (string)jsonLoad["achievementId"];
            _active = (bool)jsonLoad["active"];
            _first = (bool)jsonLoad["first"];
            _loop = (bool)jsonLoad["loop"];

            _priority = (int)jsonLoad["priority"];
            _clearValue = (int)jsonLoad["clearValue"];
            _rewardGem = (int)jsonLoad["rewardGem"];
            _star = (int)jsonLoad["star"];

            // Unlike clearType, category is stored as a plain number with no conversion.
            _category = (int)jsonLoad["category"];

            string clearTypeStr = (string)jsonLoad["clearType"];
            _clearType = ConvertQuestClearType(clearTypeStr);
        }

        /// <summary>
        /// Recognizes seven strings by exact, case-sensitive match; for example, "maxStageClear"
        /// maps to MaxStageClear. Anything else, including null or a string that differs only in
        /// case, leaves None.
        /// </summary>
        private QuestClearType ConvertQuestClearType(string clearTypeStr)
        {
            QuestClearType clearType = QuestClearType.None;

            switch (clearTypeStr)
            {
                case "loginTime":
                    clearType = QuestClearType.LoginTime;
                    break;

                case "stageClear":
                    clearType = QuestClearType.StageClear;
                    break;

                case "dungeonClear":
                    clearType = QuestClearType.DungeonClear;
                    break;

                case "levelUp":
                    clearType = QuestClearType.LevelUp;
                    break;

                case "enemyKill":
                    clearType = QuestClearType.EnemyKill;
                    break;

                case "maxStageClear":
                    clearType = QuestClearType.MaxStageClear;
                    break;

                case "collectHero":
                    clearType = QuestClearType.CollectHero;
                    break;
            }
            return clearType;
        }
    }
}
