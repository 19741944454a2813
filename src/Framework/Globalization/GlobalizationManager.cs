/*
 * Returns display text in the current language by reading the Chinese or English column of the
 * language table, and switches languages. ChangeLanguage fires a global event so that screens can
 * refresh, while SetDefaultLanguage saves the choice under "Language" without firing it.
 */
using UnityEngine;
using Framework.Data;

namespace Framework.Globalization
{
    public sealed class GlobalizationManager
    {
        LanguageType m_LanguageType = LanguageType.Chinese;

        public GlobalizationManager()
        {
        }

        public LanguageType LanguageType
        {
            get
            {
                return m_LanguageType;
            }
        }

        public string GetWord(int id)
        {
            string result = string.Empty;
            if(DataTable.GetLanguageByID(id) == null)
            {
                // An ID missing from the table returns an empty string.
                return result ;
            }
            switch (m_LanguageType)
            {
                case Globalization.LanguageType.Chinese:
                    result = DataTable.GetLanguageByID(id).Chinese;
                    break;
                case Globalization.LanguageType.English:
                    result = DataTable.GetLanguageByID(id).English;
                    break;
            }
            // Turns the literal two-character sequence \n in table text into a real line break.
            result = result.Replace("\\n", "\n");
            return result;
        }

        public string GetWord(LanguageIDDefine id)
        {
            return GetWord((int)id);
        }

        public void ChangeLanguage(LanguageType type)
        {
            m_LanguageType = type;
            // Localization.language receives the enum name, so both settings stay in step.
            Localization.language = type.ToString();
            Game.Event.Fire(Event.EventDefine.Global_ChangeLanguage);
        }

        public void SetDefaultLanguage(LanguageType type)
        {
            m_LanguageType = type;
            Localization.language = type.ToString();
            PlayerPrefs.SetString("Language", type.ToString());
        }
    }
}
