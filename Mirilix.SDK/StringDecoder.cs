/// <summary>
/// XORs each input character with 90 and returns the result as an interned string; a null input
/// throws.
/// </summary>
internal static class StringDecoder
{
    internal static string Decode(string pEncoded)
    {
        char[] chars = pEncoded.ToCharArray();
        for (int i = chars.Length - 1; i >= 0; i--)
        {
            chars[i] = (char)(chars[i] ^ 90);
        }
        return string.Intern(new string(chars));
    }
}
