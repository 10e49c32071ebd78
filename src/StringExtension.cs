namespace LocalizedString
{
    public static class StringExtension
    {
        public static string T(this string fallback, string key, params object[] args)
        {
            string text;
            if (!Localization.strings.TryGetValue(key, out text))
            {
                text = fallback;
            }
            return string.Format(text, args);
        }
    }
}
