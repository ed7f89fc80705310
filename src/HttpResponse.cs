/*
 * Holds an HTTP result as its body text, a success or error type, and a status code, either set
 * directly or taken from an HttpResponseMessage.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace CommonTools
{
	public class HttpResponse
	{
		public string message;
		public Type type;
		public System.Net.HttpStatusCode code;
		public enum Type
		{
			success,
			error
		}

		public HttpResponse(string message, Type type)
		{
			this.message = message;
			this.type = type;

			// Gives the result a code even when no real response exists, using 200 for success and
			// 400 for error.
			if (type == Type.success)
			{
				this.code = System.Net.HttpStatusCode.OK;
			}
			else
			{
				this.code = System.Net.HttpStatusCode.BadRequest;
			}
		}

		public async Task setResponse(HttpResponseMessage res)
		{
			// All three fields are set only after the body has been read.
			string response = await res.Content.ReadAsStringAsync();
			this.code = res.StatusCode;
			this.message = response;
			this.type = res.IsSuccessStatusCode ? Type.success : Type.error;
		}

	}

}
