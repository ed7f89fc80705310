/*
 * Pairs a name and a value in two public fields.
 */
namespace CommonTools
{
    public class ServerConfigModel
    {
        public string  cName;
        public string  cValue;
    }
}
