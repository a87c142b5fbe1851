using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using UnityEngine;

namespace Assets.Scripts.UIScripts
{
    /// <summary>
    /// The achievements page: Icons has one child per achievement, named after it, which shows
    /// while the achievement is set. Opened online, it also shows those the server keeps for the
    /// user.
    /// </summary>
    public class AchievementsDisplayManager : zfMonoBehaviourSingleton<AchievementsDisplayManager>
    {
        public Transform Icons;

        private readonly HashSet<string> set = new HashSet<string>();

        private void OnEnable()
        {
            if (SRManager.Instance.IsOnline)
            {
                _GarvoVoLibs.Net.Net.Achievements.MyAchievementsForGame(new EmptySignal()).Done(signal => AchievementsManager.Instance.UnlockAllAchievementsOnline(
                    signal.AchievementInfo.TriggeredAchievements["pxw"].Where(pair => pair.Value.Unlocked).Select(pair => pair.Key).ToList()));
            }
        }

        public bool AchievementSet(string name)
        {
            return set.Contains(name);
        }

        public void SetAchievementIcon(bool value, string name)
        {
            if (value)
            {
                set.Add(name);
            }
            else
            {
                set.Remove(name);
            }
            foreach (Transform icon in Icons)
            {
                if (icon.name == name)
                {
                    icon.gameObject.SetActive(value);
                }
            }
        }
    }
}
