/*
 * Names the four HTTP verbs that a request can be made with.
 */
namespace CommonTools
{
    /// <summary>
    /// HTTP请求方式
    /// </summary>
    public enum HttpType
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
