// Stand-in for the OpenAI chat completions service, which can't be reached here: a small HttpListener
// server on this machine. POST .../chat/completions with a Bearer key answers with the last message's
// content as the assistant's reply; without a key it answers 401.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace OpenAi
{
    public static class Program
    {
        /// <summary>mono OpenAi.exe [BASE_URL], BASE_URL being what OPENAI_BASE_URL is set to.</summary>
        public static void Main(string[] args)
        {
            var listener = Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5005/v1");
            Console.WriteLine("Chat completions stand-in listening on " + listener.Prefixes.First());
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string baseUrl)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl.TrimEnd('/') + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Answer(listener.GetContext()); }
                    catch (Exception) when (!listener.IsListening) { }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var key = request.Headers["Authorization"];
            if (request.HttpMethod != "POST" || !request.Url.AbsolutePath.EndsWith("/chat/completions"))
                response.StatusCode = 404;
            else if (key == null || !key.StartsWith("Bearer ") || key.Trim() == "Bearer")
                response.StatusCode = 401;
            else
            {
                var body = JObject.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
                var message = new JObject { ["role"] = "assistant", ["content"] = body["messages"].Last["content"] };
                var reply = Encoding.UTF8.GetBytes(new JObject { ["choices"] = new JArray(new JObject { ["message"] = message }) }.ToString());
                response.ContentType = "application/json";
                response.OutputStream.Write(reply, 0, reply.Length);
            }
            response.Close();
        }
    }
}
