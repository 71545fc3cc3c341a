// Stand-in for the cat API: /api/images/get names a random picture of cats/ on the host that was asked.
string cats = Path.Combine(AppContext.BaseDirectory, "cats");
WebApplication app = WebApplication.Create(args);

app.MapGet("/api/images/get", (HttpRequest request) =>
{
    string[] files = Directory.GetFiles(cats);
    string url = $"{request.Scheme}://{request.Host}/cats/{Path.GetFileName(files[Random.Shared.Next(files.Length)])}";
    return Results.Content($"<response><data><images><image><url>{url}</url></image></images></data></response>", "text/xml");
});
app.MapGet("/cats/{name}", (string name) => Results.File(Path.Combine(cats, name), "image/png"));

app.Run();
