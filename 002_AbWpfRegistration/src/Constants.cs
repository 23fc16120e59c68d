/*
 * Internal string constants: a settings key built from a category, its "performed" value, and a
 * prefix for language entries.
 */
namespace AbWpfRegistration
{
    internal class Constants
    {


        #region --- SETTINGS ---
        public const string SETTINGS_LITEREG_CATEGORY = "abcore";
        /// <summary>
        /// Evaluates to the category, a dot, then the flag name.
        /// </summary>
        public const string SETTINGS_LITEREG_KEY = SETTINGS_LITEREG_CATEGORY + "." + "literegistration.performed";
        public const string SETTINGS_LITEREG_VALUE_PERFORMED = "performed";
        #endregion

        
        #region --- LANGUAGE RELATED ---

        public const string PREFIX = "AbCore.AbLiteRegistrationGUI.";

        #endregion

    }
}
