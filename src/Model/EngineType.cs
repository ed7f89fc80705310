/*
 * A settable Name and Code pair with no behaviour of its own.
 */
namespace CommonTools.Model
{
    public class EngineType
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
