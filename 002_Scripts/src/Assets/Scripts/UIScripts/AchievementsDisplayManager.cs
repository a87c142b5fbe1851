using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UIScripts
{
    /// <summary>
    /// The achievements page: Icons has one child per achievement, named after it, which shows
    /// while the achievement is set.
    /// </summary>
    public class AchievementsDisplayManager : zfMonoBehaviourSingleton<AchievementsDisplayManager>
    {
        public Transform Icons;

        private readonly HashSet<string> set = new HashSet<string>();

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
