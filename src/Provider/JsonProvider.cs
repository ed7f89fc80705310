/*
 * Turns any object into a JSON string with Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace CommonTools.Provider
{
    public class JsonProvider
    {
        /// <summary>
        /// 创建json字符串
        /// </summary>
        /// <param name="person"></param>
        /// <returns></returns>
        public string CreateJson(object person)
        {
            return JsonConvert.SerializeObject(person);
        }
    }
}
