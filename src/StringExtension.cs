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
            // With no arguments the text is handed back for the caller to format.
            return args.Length > 0 ? string.Format(text, args) : text;
        }
    }
}
