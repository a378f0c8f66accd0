// Stands in for the app's backend (HTTPAPI's http://api.example/Api/), reached through HTTP_PROXY.
using System.Security.Cryptography;
using System.Text.Json.Nodes;

var app = WebApplication.Create(args);
string uploads = Path.Combine(AppContext.BaseDirectory, "uploads");

// Requests arrive proxy-style (POST http://api.example/Api/App/config); Kestrel routes them by path.
app.MapPost("/Api/App/config", () =>
    Reply(0, "ok", JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "appdata.json")))));

// Stores the multipart "photo" part under the MD5 hex of its bytes and answers that id.
app.MapPost("/Api/App/uploadScreenshot", async (HttpRequest request) =>
{
    if (!request.HasFormContentType) return Reply(1, "expected multipart/form-data with a \"photo\" file", null);
    IFormFile photo = (await request.ReadFormAsync()).Files["photo"];
    if (photo == null) return Reply(2, "no \"photo\" file in the request", null);
    if (photo.Length == 0) return Reply(3, "the \"photo\" file is empty", null);
    using var buffer = new MemoryStream();
    await photo.CopyToAsync(buffer);
    byte[] bytes = buffer.ToArray();
    string id = Convert.ToHexStringLower(MD5.HashData(bytes));
    Directory.CreateDirectory(uploads);
    await File.WriteAllBytesAsync(Path.Combine(uploads, id), bytes);
    return Reply(0, "stored " + photo.FileName + " (" + bytes.Length + " bytes)", id);
});

app.Run();

// The backend's envelope: result 0 and isSuccess true on success, else a non-zero result and the reason.
static IResult Reply(int result, string desc, object data) =>
    Results.Json(new { result, isSuccess = result == 0, desc, data });
