// Stand-in for the game's survey server: issues device tokens and keeps survey answers in memory.
// Usage: SurveyService PORT  (listens on http://127.0.0.1:PORT/ until killed)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

static class Program
{
    // DeviceID -> DeviceToken
    static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
    static readonly HashSet<string> issued = new HashSet<string>();
    static readonly List<JObject> answers = new List<JObject>();

    static int Main(string[] args)
    {
        int port;
        if (args.Length < 1 || !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: SurveyService PORT");
            return 2;
        }

        string prefix = "http://127.0.0.1:" + port + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Print("listening on " + prefix);

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Print("error: " + e.Message);
                TryAnswer(context.Response, 500, new JObject { { "error", "internal error" } });
            }
        }
    }

    static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        string path = request.Url.AbsolutePath;
        if (!path.EndsWith("/"))
        {
            path += "/";
        }

        // Only the two POST routes exist.
        if (request.HttpMethod != "POST" || (path != "/RegisterDevice/" && path != "/SurveyResponse/"))
        {
            Print(request.HttpMethod + " " + request.Url.AbsolutePath + " -> 404");
            Answer(response, 404, new JObject { { "error", "not found" } });
            return;
        }

        JObject body = ReadBody(request);
        if (body == null)
        {
            Print(request.Url.AbsolutePath + " bad JSON -> 400");
            Answer(response, 400, new JObject { { "error", "body is not a JSON object" } });
            return;
        }

        if (path == "/RegisterDevice/")
        {
            RegisterDevice(body, response);
        }
        else
        {
            SurveyResponse(body, response);
        }
    }

    // The body (see API.RegisterDevice) holds Unity_SystemInfo.DeviceID.
    static void RegisterDevice(JObject body, HttpListenerResponse response)
    {
        JToken id = body.SelectToken("Unity_SystemInfo.DeviceID");
        string deviceId = id != null && id.Type == JTokenType.String ? (string)id : null;
        if (string.IsNullOrEmpty(deviceId))
        {
            Print("RegisterDevice without DeviceID -> 400");
            Answer(response, 400, new JObject { { "error", "Unity_SystemInfo.DeviceID missing" } });
            return;
        }

        string token;
        if (tokens.TryGetValue(deviceId, out token))
        {
            Print("RegisterDevice known device=" + deviceId + " token=" + token);
        }
        else
        {
            token = Guid.NewGuid().ToString();
            tokens[deviceId] = token;
            issued.Add(token);
            Print("RegisterDevice new device=" + deviceId + " token=" + token);
        }
        Answer(response, 200, new JObject { { "DeviceToken", token } });
    }

    // The body (see Survey.ReportAnswer) holds DeviceToken, QuestionID and QuestionResponse or
    // QuestionTextResponse.
    static void SurveyResponse(JObject body, HttpListenerResponse response)
    {
        string token = body.Value<string>("DeviceToken");
        if (token == null || !issued.Contains(token))
        {
            Print("SurveyResponse unknown token=" + token + " -> 400");
            Answer(response, 400, new JObject { { "error", "unknown DeviceToken" } });
            return;
        }
        JToken question = body["QuestionID"];
        if (question == null || question.Type != JTokenType.Integer)
        {
            Print("SurveyResponse without QuestionID -> 400");
            Answer(response, 400, new JObject { { "error", "QuestionID missing" } });
            return;
        }

        answers.Add(body);
        string line = "SurveyResponse token=" + token + " question=" + question;
        if (body["QuestionResponse"] != null)
        {
            line += " response=" + body["QuestionResponse"];
        }
        if (body["QuestionTextResponse"] != null)
        {
            line += " text=" + body["QuestionTextResponse"].ToString(Formatting.None);
        }
        Print(line);
        Answer(response, 200, new JObject { { "ok", true } });
    }

    // The body as a JSON object, or null when it is not one.
    static JObject ReadBody(HttpListenerRequest request)
    {
        string text;
        using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
        {
            text = reader.ReadToEnd();
        }
        try
        {
            return JToken.Parse(text) as JObject;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static void Answer(HttpListenerResponse response, int status, JObject json)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
        response.StatusCode = status;
        response.ContentType = "application/json";
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
        response.Close();
    }

    static void TryAnswer(HttpListenerResponse response, int status, JObject json)
    {
        try
        {
            Answer(response, status, json);
        }
        catch
        {
        }
    }

    static void Print(string line)
    {
        Console.WriteLine(line);
        Console.Out.Flush();
    }
}
