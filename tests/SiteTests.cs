using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using Xunit;

// Runs ./start (the site as built by `dotnet build src`) and keeps the first page it serves.
public sealed class Site : IDisposable
{
    public readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };
    public readonly string FirstPage;
    private readonly Process start;

    public Site()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start"))) root = Path.GetDirectoryName(root);
        start = Process.Start(Path.Combine(root, "start"));
        for (var tries = 0; FirstPage == null; tries++)
        {
            try { FirstPage = Answer(Client.GetAsync("")); }
            catch (HttpRequestException) when (tries < 60) { Thread.Sleep(1000); }
        }
    }

    public static string Answer(System.Threading.Tasks.Task<HttpResponseMessage> request)
    {
        return request.Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
    }

    public void Dispose()
    {
        start.Kill(true);
    }
}

public class SiteTests : IClassFixture<Site>
{
    private readonly Site site;

    public SiteTests(Site site)
    {
        this.site = site;
    }

    private string Get(string url) => Site.Answer(site.Client.GetAsync(url));

    private string Post(string url, string fields = "") =>
        Site.Answer(site.Client.PostAsync(url, new StringContent(fields, Encoding.UTF8, "application/x-www-form-urlencoded")));

    private static JsonElement Json(string answer) => JsonDocument.Parse(answer).RootElement;

    private static string[] Values(JsonElement items, string member) =>
        items.EnumerateArray().Select(item => item.GetProperty(member).GetString()).ToArray();

    [Fact]
    public void StartSelectsUser2AndIndexShowsItsFirstPlant()
    {
        Assert.Contains(">User1</option>", site.FirstPage);
        Assert.Contains(" selected>User2</option>", site.FirstPage);
        Assert.Contains(">User3</option>", site.FirstPage);
        Assert.Contains(" selected>User2: PV Plant 1</option>", site.FirstPage);
        Assert.Contains(">User2: PV Plant 3</option>", site.FirstPage);
    }

    [Fact]
    public void TemplateShowsTheMessage()
    {
        Assert.Contains("<h2>Kendo Sandbox !</h2>", Get("Home/Template"));
    }

    [Fact]
    public void GetUserPowerPlantsSwitchesUserOnlyWhenGivenAnId()
    {
        var user1Plants = new[] { "User1: PV Plant 1", "User1: PV Plant 2", "User1: PV Plant 3" };
        var answer = Get("Home/GetUserPowerPlants/C1557755-31F2-40B9-9228-0016B618E1AC");
        Assert.Equal(user1Plants, Values(Json(answer), "Value"));
        Assert.Equal("d1a6b6a0-e07b-4d3f-90ae-002fb0aefaac", Values(Json(answer), "Key")[0]);
        Assert.Equal(user1Plants, Values(Json(Post("Home/GetUserPowerPlants")), "Value"));
    }

    [Fact]
    public void IndexShowsTheUpdatedPlantOrFallsBackToTheFirst()
    {
        Assert.Equal("", Post("Home/UpdatePlantSelection", "powerPlantId=D3F8EB0A-9030-4437-8B04-0040BE75434B"));
        Assert.Matches(" selected>User\\d: PV Plant 3</option>", Get(""));
        Post("Home/UpdatePlantSelection", "powerPlantId=" + Guid.NewGuid());
        Assert.Matches(" selected>User\\d: PV Plant 1</option>", Get(""));
    }

    [Fact]
    public void FetchInverterDataAnswersTheThreeInverters()
    {
        var answer = Post("Home/FetchInverterData", "page=1");
        Assert.Equal(new[] { "Telerik", "Microsoft", "Localhost" }, Values(Json(answer).GetProperty("Data"), "Company"));
        Assert.Equal(3, Json(answer).GetProperty("Total").GetInt32());
    }

    [Fact]
    public void FetchInverterDataSortsThenPagesAndCountsTheTotalBeforePaging()
    {
        var answer = Post("Home/FetchInverterData", "sort=Company-asc&page=2&pageSize=2");
        Assert.Equal(new[] { "Telerik" }, Values(Json(answer).GetProperty("Data"), "Company"));
        Assert.Equal(3, Json(answer).GetProperty("Total").GetInt32());
    }

    [Fact]
    public void DeleteItemAnswersTrue()
    {
        Assert.Equal("true", Post("Home/DeleteItem", "inverterId=" + Guid.NewGuid()));
    }
}
