// Stand-in for I2 Localization (namespace I2.Loc): ScriptLocalization.Get looks a term up in a small
// English language source and returns its text, or the term itself when the source has no text
// for it.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>
        /// The language source: English texts for the terms whose text is not the term itself.
        /// "NotificationAchievement" is a format with the achievement's name as {0}.
        /// </summary>
        private static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            { "NotificationAchievement", "Achievement unlocked: {0}" },
            { "DisplayAdvanceAndEarn", "Your opponent has moved" },
            { "DisplayPlacePiece", "Your opponent has placed a patch" },
            { "SkipTurn", "Skip turn" },
            { "Really Menu", "Really go back to the menu?" },
            { "Really quit", "Really quit?" },
            { "Surrender Popup", "Really surrender?" },
            { "ok", "OK" },
            { "easy", "Easy" },
            { "medium", "Medium" },
            { "hard", "Hard" }
        };

        public static string Get(string term)
        {
            string text;
            if (term != null && English.TryGetValue(term, out text))
            {
                return text;
            }
            return term;
        }
    }
}
