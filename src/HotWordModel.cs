/*
 * Holds one hot word name in cName, set by the constructor.
 */
namespace CommonTools
{
    public class HotWordModel
    {
        public string  cName { get; set; }

        public  HotWordModel(string  cName)
        {
            this.cName = cName;
        }
    }
}
