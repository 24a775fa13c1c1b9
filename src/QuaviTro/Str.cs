namespace QuaviTro
{
    /// <summary>
    /// Prebuilt number strings, so showing a count makes no garbage: int_0_100[7] is "7".
    /// </summary>
    public static class Str
    {
        public static readonly string[] int_0_100 = IntStrs(101);

        private static string[] IntStrs(int count)
        {
            var strs = new string[count];
            for (int i = 0; i < count; i++)
            {
                strs[i] = i.ToString();
            }

            return strs;
        }
    }
}
