/*
 * Starts the site once for every test in the class through an xUnit class fixture, waits until it
 * answers and keeps its first plant list and page before any test changes the selection. The tests
 * then call the HTTP endpoints and check the returned HTML or JSON. The site's selected user and
 * plant persist between tests, so later assertions allow for any user.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// Runs ./start (the site as built by `dotnet build src`) and keeps the first plant list and page it serves.
public sealed class Site : IDisposable
{
    public readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };
    public readonly string FirstPlants, FirstPage;
    private readonly Process start;

    public Site()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start"))) root = Path.GetDirectoryName(root);
        start = Process.Start(Path.Combine(root, "start"));
        // Retries while the call throws HttpRequestException, sleeping one second between tries;
        // once tries reaches 60 the filter stops catching and the exception escapes.
        for (var tries = 0; FirstPlants == null; tries++)
        {
            try { FirstPlants = Get("Home/GetUserPowerPlants"); }
            catch (HttpRequestException) when (tries < 60) { Thread.Sleep(1000); }
        }
        FirstPage = Get("");
    }

    public string Get(string url) => Answer(Client.GetAsync(url));

    public string Post(string url, string fields = "") =>
        Answer(Client.PostAsync(url, new StringContent(fields, Encoding.UTF8, "application/x-www-form-urlencoded")));

    /// <summary>
    /// Blocks on the task; a non-2xx status throws HttpRequestException from
    /// EnsureSuccessStatusCode.
    /// </summary>
    private static string Answer(Task<HttpResponseMessage> request) => request.Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;

    /// <summary>
    /// Kill(true) also ends the processes start launched.
    /// </summary>
    public void Dispose() => start.Kill(true);
}

public class SiteTests(Site site) : IClassFixture<Site>
{
    private static JsonElement Json(string answer) => JsonDocument.Parse(answer).RootElement;

    private static string[] Values(JsonElement items, string member) =>
        items.EnumerateArray().Select(item => item.GetProperty(member).GetString()).ToArray();

    [Fact]
    public void StartSelectsUser2AndIndexShowsItsFirstPlant()
    {
        Assert.Contains("User2: PV Plant 1", site.FirstPlants);
        // Newlines are removed because the regex dot does not match them.
        Assert.Matches(">User1<.* selected>User2<.*>User3<.* selected>User2: PV Plant 1<.*>User2: PV Plant 3<", site.FirstPage.Replace("\n", ""));
    }

    [Fact]
    public void TemplateShowsTheMessage()
    {
        Assert.Contains("<h2>Kendo Sandbox !</h2>", site.Get("Home/Template"));
    }

    [Fact]
    public void GetUserPowerPlantsSwitchesUserOnlyWhenGivenAnId()
    {
        var user1Plants = new[] { "User1: PV Plant 1", "User1: PV Plant 2", "User1: PV Plant 3" };
        var answer = Json(site.Get("Home/GetUserPowerPlants/C1557755-31F2-40B9-9228-0016B618E1AC"));
        Assert.Equal(user1Plants, Values(answer, "Value"));
        Assert.Equal("d1a6b6a0-e07b-4d3f-90ae-002fb0aefaac", Values(answer, "Key")[0]);
        Assert.Throws<HttpRequestException>(() => site.Get("Home/GetUserPowerPlants/" + Guid.NewGuid()));
        // The user chosen by id above stays current when no id is posted.
        Assert.Equal(user1Plants, Values(Json(site.Post("Home/GetUserPowerPlants")), "Value"));
    }

    [Fact]
    public void IndexShowsTheUpdatedPlantOrFallsBackToTheFirst()
    {
        Assert.Equal("", site.Post("Home/UpdatePlantSelection", "powerPlantId=D3F8EB0A-9030-4437-8B04-0040BE75434B"));
        // The user is matched with a dot because earlier tests may have switched it.
        Assert.Matches(" selected>User.: PV Plant 3<", site.Get(""));
        site.Post("Home/UpdatePlantSelection", "powerPlantId=" + Guid.NewGuid());
        Assert.Matches(" selected>User.: PV Plant 1<", site.Get(""));
    }

    [Theory]
    [InlineData("page=1", new[] { "Telerik", "Microsoft", "Localhost" })]
    [InlineData("sort=Company-asc&page=2&pageSize=2", new[] { "Telerik" })]
    public void FetchInverterDataSortsThenPagesAndCountsTheTotalBeforePaging(string request, string[] companies)
    {
        var answer = Json(site.Post("Home/FetchInverterData", request));
        Assert.Equal(companies, Values(answer.GetProperty("Data"), "Company"));
        Assert.Equal(3, answer.GetProperty("Total").GetInt32());
    }

    [Fact]
    public void DeleteItemAnswersTrue()
    {
        Assert.Equal("true", site.Post("Home/DeleteItem", "inverterId=" + Guid.NewGuid()));
    }
}
