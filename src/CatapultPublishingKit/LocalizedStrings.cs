/*
 * Forwards string lookups to CoreKit's StringManager, always passing this class's type together
 * with the caller's id and text.
 */
namespace TELTATRO.CatapultPublishingKit
{
    internal abstract class LocalizedStrings : TELTATRO.CoreKit.StringManager
    {
        public static string Get(int id, string s)
        {
            return TELTATRO.CoreKit.StringManager.Get(typeof(LocalizedStrings), id, s);
        }
        public static string Get(TELTATRO.CoreKit.StringList langs, int id, string s)
        {
            return TELTATRO.CoreKit.StringManager.Get(langs, typeof(LocalizedStrings), id, s);
        }
        public static string GetSL(int id, string s)
        {
            return TELTATRO.CoreKit.StringManager.GetSL(typeof(LocalizedStrings), id, s);
        }
        /// <summary>
        /// Together with the abstract modifier, this protected constructor keeps the class from
        /// being created directly, so callers use the static methods.
        /// </summary>
        protected LocalizedStrings()
        {
        }
    }

} // end of namespace
