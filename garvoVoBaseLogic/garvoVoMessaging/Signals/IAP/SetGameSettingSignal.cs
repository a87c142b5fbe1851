/*
 * A serializable carrier for one game setting: a string key and its string value.
 */
using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.IAP
{
    [Serializable]
    public class SetGameSettingSignal
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
