using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Exchanges the score with the score server. Each exchange runs in a coroutine, so the frame never
/// waits for the server.
/// </summary>
public class ScoreHandler : MonoBehaviour {

    public static int score;
    // The state of the last exchange, shown by the debug overlay.
    public static string communication = "none";

    public string url = "http://localhost:8080/score/";

    static readonly HttpClient client = new HttpClient();

    public void Set(int value) {
        StartCoroutine(Exchange(HttpMethod.Post, new StringContent("" + value)));
    }

    public void Get() {
        StartCoroutine(Exchange(HttpMethod.Get, null));
    }

    IEnumerator Exchange(HttpMethod method, HttpContent content) {
        communication = method + " " + url;
        Task<string> task = Send(new HttpRequestMessage(method, url) { Content = content });

        while (!task.IsCompleted) {
            yield return null;
        }

        if (task.IsFaulted) {
            communication = method + " failed: " + task.Exception.GetBaseException().Message;
        } else if (method == HttpMethod.Post) {
            communication = "POST done";
        } else if (int.TryParse(task.Result, out int value)) {
            score = value;
            communication = "GET done: " + value;
        } else {
            // An empty answer: the server holds no score yet.
            communication = "GET: no score";
        }
    }

    async Task<string> Send(HttpRequestMessage request) {
        HttpResponseMessage response = await client.SendAsync(request);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }
}
