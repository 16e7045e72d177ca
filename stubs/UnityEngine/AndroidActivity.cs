// Stand-in for the game's Android activity com.dallero.game.peekaboo.UnityPlayerActivity (Java side not available):
// keeps the MobLink invite data, sends and checks SMS codes through the game server stand-in and answers the way the
// activity does (UnitySendMessage to "MessageReceiver"), and logs the activities it is asked to start.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AndroidActivity
    {
        public const string ClassName = "com.dallero.game.peekaboo.UnityPlayerActivity";

        static string inviteData;

        static AndroidActivity()
        {
            StubEngine.Resetting += () => inviteData = null;
        }

        public static object Call(string method, object[] args)
        {
            switch (method)
            {
                case "SaveInviteData":
                    inviteData = (string)args[0];
                    return null;
                case "GetInviteData":
                    return inviteData;
                case "GetSMSVerificationCode":
                    Sms("/api/sms/get", "OnSMSCodeGetResponse", new Dictionary<string, object> { { "phone", args[0] } });
                    return null;
                case "PostSMSVerificationCode":
                    Sms("/api/sms/post", "OnSMSCodePostResponse", new Dictionary<string, object> { { "code", args[0] }, { "phone", args[1] } });
                    return null;
                case "startActivity":
                    Console.WriteLine("[Android] startActivity " + (args.Length > 0 && args[0] is AndroidJavaObject ? ((AndroidJavaObject)args[0]).className : null));
                    return null;
            }
            return null;
        }

        // the SMS SDK answers "true" or its error code, on the main thread, to the object named MessageReceiver
        static void Sms(string route, string reply, Dictionary<string, object> param)
        {
            string server = Environment.GetEnvironmentVariable("PEEKABOO_SERVER");
            StubEngine.BeginWork();
            System.Threading.Tasks.Task.Run(async () =>
            {
                string answer;
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        string body = GameServerStandIn.Crypto.Encrypt(JsonSerializer.Serialize(param));
                        HttpResponseMessage resp = await client.PostAsync(server + route, new StringContent(body, Encoding.UTF8));
                        using (JsonDocument doc = JsonDocument.Parse(GameServerStandIn.Crypto.Decrypt(await resp.Content.ReadAsStringAsync())))
                        {
                            int code = doc.RootElement.GetProperty("code").GetInt32();
                            answer = code == 500 ? "true" : code.ToString();
                        }
                    }
                }
                catch (Exception)
                {
                    answer = "603";
                }
                StubEngine.Post(() =>
                {
                    GameObject receiver = GameObject.Find("MessageReceiver");
                    if (receiver != null) receiver.SendMessage(reply, answer);
                });
                StubEngine.EndWork();
            });
        }
    }
}
