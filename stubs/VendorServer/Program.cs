// Stand-in for the vendor's update and install-report servers, for local runs.
// Usage: dotnet run --project stubs/VendorServer -- <port> <updateFolder>
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

if (args.Length != 2 || !int.TryParse(args[0], out int port) || !Directory.Exists(args[1]))
{
    Console.Error.WriteLine("Usage: VendorServer <port> <updateFolder>");
    return 1;
}

string folder = Path.GetFullPath(args[1]);
string baseUrl = $"http://127.0.0.1:{port}/";
var versionPattern = new Regex(@"\d+\.\d+\.\d+(\.\d+)?");
var listener = new HttpListener();
listener.Prefixes.Add(baseUrl);
listener.Start();
Console.WriteLine($"Serving {folder} on {baseUrl} (Ctrl+C to stop)");

while (true)
{
    HttpListenerContext context = listener.GetContext();
    HttpListenerRequest request = context.Request;
    HttpListenerResponse response = context.Response;
    string route = request.HttpMethod + " " + request.Url.AbsolutePath;
    try
    {
        if (route == "POST /install-check")
        {
            InstallCheck(request, response);
        }
        else if (route == "GET /update-info")
        {
            UpdateInfo(response);
        }
        else if (route.StartsWith("GET /download/"))
        {
            Download(Uri.UnescapeDataString(route.Substring("GET /download/".Length)), response);
        }
        else
        {
            response.StatusCode = 404;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine($"Error: {e.Message}");
        try
        {
            response.StatusCode = 500;
        }
        catch
        {
            // Headers already sent; the status can no longer change.
        }
    }
    Console.WriteLine($"{route} {response.StatusCode}");
    try
    {
        response.Close();
    }
    catch
    {
        response.Abort();
    }
}

void InstallCheck(HttpListenerRequest request, HttpListenerResponse response)
{
    using var reader = new StreamReader(request.InputStream, request.ContentEncoding);
    string body = reader.ReadToEnd();
    Console.WriteLine("Install report:");
    foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
    {
        string[] parts = pair.Split('=', 2);
        string value = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
        Console.WriteLine($"    {WebUtility.UrlDecode(parts[0])} = {value.ReplaceLineEndings(" ")}");
    }
    string id = Guid.NewGuid().ToString("N");
    WriteText(response, id);
    Console.WriteLine($"Install id: {id}");
}

void UpdateInfo(HttpListenerResponse response)
{
    string best = null;
    Version bestVersion = null;
    foreach (string file in Directory.GetFiles(folder).Order(StringComparer.Ordinal))
    {
        Match match = versionPattern.Match(Path.GetFileName(file));
        if (match.Success && Version.TryParse(match.Value, out Version version)
            && (bestVersion == null || version > bestVersion))
        {
            best = file;
            bestVersion = version;
        }
    }
    if (best == null)
    {
        response.StatusCode = 404;
        return;
    }
    using FileStream stream = File.OpenRead(best);
    string md5 = Convert.ToHexStringLower(MD5.HashData(stream));
    string url = baseUrl + "download/" + Uri.EscapeDataString(Path.GetFileName(best));
    WriteText(response, $"Version={bestVersion}\nDownloadUrl={url}\nMd5={md5}");
}

void Download(string name, HttpListenerResponse response)
{
    string file = Path.Combine(folder, name);
    if (name.Length == 0 || name.IndexOfAny(new[] { '/', '\\' }) >= 0 || !File.Exists(file))
    {
        response.StatusCode = 404;
        return;
    }
    using FileStream stream = File.OpenRead(file);
    response.ContentType = "application/octet-stream";
    response.ContentLength64 = stream.Length;
    stream.CopyTo(response.OutputStream);
}

void WriteText(HttpListenerResponse response, string text)
{
    byte[] bytes = Encoding.UTF8.GetBytes(text);
    response.ContentType = "text/plain";
    response.ContentLength64 = bytes.Length;
    response.OutputStream.Write(bytes);
}
