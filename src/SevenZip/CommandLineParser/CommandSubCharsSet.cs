/*
 * Holds a set of allowed characters and whether an empty value is accepted.
 */
namespace SevenZip.CommandLineParser
{
    class CommandSubCharsSet
    {
        public string Chars = "";
        public bool EmptyAllowed = false;
    };

}
