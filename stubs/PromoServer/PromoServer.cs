// Stand-in for the game's cross-promotion server: serves the promotion's version number and its
// asset bundle (a zip of the bundle folder) over HTTP on a loopback port. It takes requests in
// proxy form too, so the game reaches it through http_proxy=http://127.0.0.1:PORT.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class PromoServer : IDisposable
{
	private readonly TcpListener listener;
	private readonly string dataPath;

	public int port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	/// <summary>
	/// Listens on 127.0.0.1:port (0 for a free one), serving from dataPath: the file cpversion and
	/// the folder bundle.
	/// </summary>
	public PromoServer(int port, string dataPath)
	{
		this.dataPath = dataPath;
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(acceptLoop);
	}

	private async Task acceptLoop()
	{
		while (true) {
			TcpClient client;
			try {
				client = await listener.AcceptTcpClientAsync();
			} catch (Exception) {
				return;
			}
			_ = Task.Run(() => serve(client));
		}
	}

	private void serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream()) {
			var reader = new StreamReader(stream, Encoding.ASCII);
			string requestLine = reader.ReadLine() ?? "";
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			string[] parts = requestLine.Split(' ');
			string target = parts.Length > 1 ? parts[1] : "/";
			// Proxy form names the whole address; only its path is served.
			string path = Uri.TryCreate(target, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : target;
			Console.WriteLine("PromoServer: " + parts[0] + " " + path);
			byte[] body = null;
			if (path == "/pipeconnect/cpversion") {
				body = File.ReadAllBytes(Path.Combine(dataPath, "cpversion"));
			} else if (path == "/crosspromotion/pipeconnect/CrossPromotion.unity3d") {
				var zip = new MemoryStream();
				ZipFile.CreateFromDirectory(Path.Combine(dataPath, "bundle"), zip);
				body = zip.ToArray();
			}
			string status = body == null ? "404 Not Found" : "200 OK";
			body = body ?? Encoding.ASCII.GetBytes("not found");
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}

	public void Dispose() { listener.Stop(); }

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8081;
		string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
		var server = new PromoServer(port, data);
		Console.WriteLine("PromoServer: listening on http://127.0.0.1:" + server.port);
		Task.Delay(-1).Wait();
	}
}
