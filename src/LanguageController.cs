/*
 * Two-language string table. GetString scans translations for a matching code and returns the
 * Russian text on Russian systems and the English text otherwise. Unknown codes come back
 * unchanged. Example: "yes" gives "Yes" on an English system, and "missing" gives "missing".
 */
using UnityEngine;

public class LanguageController
{
    public static Trans[] translations = new Trans[] {
        new Trans("unity_failed", new[]{"Не удалось загрузить видео. Проверьте соединение с интернетом", "Failed to load the video. Check internet connection"}),
        new Trans("record_failed", new[]{"Не удалось определить голос", "Unable to determine the voice"}),
        new Trans("video", new[]{"Открыть новый элемент за просмотр рекламы?", "Open new element for viewing ads?"}),
        new Trans("yes", new[]{"Да", "Yes"}),
        new Trans("play_now", new[]{"НАЧАТЬ", "PLAY"}),
        new Trans("more_games", new[]{"ДРУГИЕ ИГРЫ", "MORE GAMES"}),
        new Trans("share", new[]{"Создавай новые модели оружия! В приложении", "Create new models of arms! In app"}),
        new Trans("app_name", new[]{"Собирать Оружие Стрелять Симулятор", "Weapons Builder Shoot Simulator"}),
    };
    
    /// <summary>
    /// val holds Russian at index 0 and English at index 1, so each entry needs both.
    /// </summary>
    public class Trans {
        public string code;
        public string[] val;

        public Trans(string code, string[] val) {
            this.code = code;
            this.val = val;
        }
    }

    public static string GetString(string s) {
        // Linear scan in which the first entry with a matching code wins.
        for (int i = 0; i < translations.Length; i++) {
            if (translations[i].code == s)
            {
                if (Application.systemLanguage == SystemLanguage.Russian) {
                    return translations[i].val[0];
                } else {
                    return translations[i].val[1];
                }
            }
        }
        return s;
    }
}
