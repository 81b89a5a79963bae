// Stand-in for the Garsatra cloud (the maker's server): the accounts it is given, sign-in with a password,
// folders, multipart uploads joined into files, links that serve them, short links and plan answers. Every account is on
// the free, unpaid plan, which refuses paid features (creating folders) and names none (storages, short links) in its
// plan answer; only SetPaid, called by a test, changes that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace GarsatraCloud
{
	public sealed class CloudServer : IDisposable
	{
		class Account
		{
			public string Id, Mail, Password, Name;
			public bool Paid;
			public List<Folder> Folders = new List<Folder>();
		}

		class Folder
		{
			public string Id, Title;
			public int Items;
		}

		class Upload
		{
			public string Id, ServerKey, FileId, Title, Mime, FolderId;
			public long Size;
			public Account Owner;
			public byte[][] Parts;
		}

		class StoredFile
		{
			public string Mime;
			public byte[] Data;
			public int Parts;
			public Account Owner;
		}

		readonly HttpListener _listener = new HttpListener();
		readonly object _lock = new object();
		readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
		readonly HashSet<string> _states = new HashSet<string>();
		readonly Dictionary<string, (string State, Account Account)> _codes = new Dictionary<string, (string, Account)>();
		readonly Dictionary<string, Account> _tokens = new Dictionary<string, Account>();
		readonly Dictionary<string, Upload> _uploads = new Dictionary<string, Upload>();
		readonly Dictionary<string, StoredFile> _files = new Dictionary<string, StoredFile>();
		readonly Dictionary<string, string> _shortLinks = new Dictionary<string, string>();

		/// <summary>
		/// Both the API and the site (sign-in page, file links) answer here.
		/// </summary>
		public string Address { get; }

		public CloudServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			Address = $"http://127.0.0.1:{port}";
			_listener.Prefixes.Add(Address + "/");
			_listener.Start();
			Task.Run(Serve);
		}

		/// <summary>
		/// The account starts on the free plan with its default folder, which has no title.
		/// </summary>
		public void AddAccount(string mail, string password, string name)
		{
			lock (_lock)
			{
				var account = new Account { Id = NewId(), Mail = mail, Password = password, Name = name };
				account.Folders.Add(new Folder { Id = NewId() });
				_accounts[mail] = account;
			}
		}

		/// <summary>
		/// For tests only: moves the account to a paid plan or back.
		/// </summary>
		public void SetPaid(string mail, bool paid)
		{
			lock (_lock)
				_accounts[mail].Paid = paid;
		}

		/// <summary>
		/// How many uploaded parts the stored file was joined from.
		/// </summary>
		public int PartsOf(string fileId)
		{
			lock (_lock)
				return _files[fileId].Parts;
		}

		public void Dispose()
		{
			_listener.Close();
		}

		async Task Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await _listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			try
			{
				byte[] body;
				using (var memory = new MemoryStream())
				{
					request.InputStream.CopyTo(memory);
					body = memory.ToArray();
				}

				var path = request.Url.AbsolutePath;
				var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
				lock (_lock)
				{
					if (request.HttpMethod == "GET" && path == "/")
						Page(response, 200, LoginForm(request.QueryString["state"], null));
					else if (request.HttpMethod == "POST" && path == "/login")
						LoginPage(response, HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)));
					else if (request.HttpMethod == "PUT" && parts.Length == 3 && parts[0] == "upload")
						PutPart(response, parts[1], int.Parse(parts[2]), body);
					else if (request.HttpMethod == "GET" && path == "/file/download")
						ServeFile(response, request.QueryString["id"], true, Owner(request.QueryString["access_token"]));
					else if (request.HttpMethod == "GET" && parts.Length == 2 && (parts[0] == "file" || parts[0] == "direct"))
						ServeFile(response, parts[1], false, null);
					else if (request.HttpMethod == "GET" && parts.Length == 2 && parts[0] == "s" && _shortLinks.TryGetValue(parts[1], out var target))
						response.Redirect(target);
					else if (request.HttpMethod == "POST")
						Json(response, Api(path, body.Length == 0 ? new JsonObject() : JsonNode.Parse(body).AsObject()));
					else
						response.StatusCode = 404;
				}
			}
			catch (Exception ex)
			{
				response.StatusCode = 500;
				Write(response, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
			}
			response.Close();
		}

		object Api(string path, JsonObject values)
		{
			if (path == "/login/generate_state")
			{
				var state = NewId();
				_states.Add(state);
				return new { result = true, state };
			}

			if (path == "/login/code")
			{
				var code = (string)values["code"];
				var state = (string)values["state"];
				if (code == null || !_codes.Remove(code, out var grant) || grant.State != state || !_states.Remove(state))
					return Error(401, "The sign-in code is not valid");

				var token = NewId();
				_tokens[token] = grant.Account;
				return new { result = true, access_token = token, user = User(grant.Account) };
			}

			if (path == "/short_link/create")
			{
				var code = NewId().Substring(0, 8);
				_shortLinks[code] = (string)values["url"];
				return new { result = true, url = $"{Address}/s/{code}" };
			}

			if (path == "/sgs/report")
				return new { result = 0 };

			var account = Owner((string)values["access_token"]);
			if (account == null)
				return Error(401, "The access token is not valid");

			switch (path)
			{
				case "/logout":
					_tokens.Remove((string)values["access_token"]);
					return new { result = true };
				case "/user/plan":
					return new { result = true, user = User(account), limits = Limits(account) };
				case "/promo/apply":
					return new { error = true, error_text = "Promo codes are not accepted here" };
				case "/folder/list":
					return new { result = true, folders = account.Folders.Select(FolderJson) };
				case "/folder/create":
					if (!account.Paid)
						return Error(402, "Folders are a paid feature; the free plan keeps files in the default folder");
					var folder = new Folder { Id = NewId(), Title = (string)values["title"] };
					account.Folders.Add(folder);
					return new { result = true, folder = FolderJson(folder) };
				case "/rpc/file/multipart_upload/create":
					return CreateUpload(account, values);
				case "/rpc/file/multipart_upload/confirm":
					return ConfirmUpload(account, JsonNode.Parse((string)values["upload_key"]).AsObject());
				case "/file/multipart_upload/cancel/":
					_uploads.Remove((string)JsonNode.Parse((string)values["upload_key"])["id"]);
					return new { result = true };
			}
			return Error(404, "Unknown method");
		}

		object CreateUpload(Account account, JsonObject values)
		{
			var folderId = (string)values["folder_id"] ?? account.Folders[0].Id;
			if (account.Folders.All(f => f.Id != folderId))
				return Error(404, "No such folder");

			var upload = new Upload
			{
				Id = NewId(), ServerKey = NewId(), FileId = NewId(), Owner = account, FolderId = folderId,
				Title = (string)values["title"], Mime = (string)values["mime_type"], Size = (long)values["size"],
				Parts = new byte[(int)values["count_chunk"]][]
			};
			_uploads[upload.Id] = upload;

			return new
			{
				result = true,
				chunks_urls = Enumerable.Range(0, upload.Parts.Length).Select(i => $"{Address}/upload/{upload.Id}/{i}"),
				upload_key_new = new { server_key = upload.ServerKey, common_id = upload.FileId, etags = new string[0], id = upload.Id }
			};
		}

		void PutPart(HttpListenerResponse response, string uploadId, int index, byte[] data)
		{
			if (!_uploads.TryGetValue(uploadId, out var upload) || index >= upload.Parts.Length)
			{
				response.StatusCode = 404;
				return;
			}
			upload.Parts[index] = data;
			response.Headers["ETag"] = $"\"{ETag(data)}\"";
		}

		/// <summary>
		/// Joins the parts in order once every one is there and the etags sent back match them.
		/// </summary>
		object ConfirmUpload(Account account, JsonObject key)
		{
			if (!_uploads.TryGetValue((string)key["id"], out var upload) || upload.Owner != account || upload.ServerKey != (string)key["server_key"])
				return Error(404, "No such upload");

			var etags = key["etags"].AsArray().Select(e => (string)e).ToList();
			if (upload.Parts.Any(p => p == null) || !etags.SequenceEqual(upload.Parts.Select(ETag)))
				return Error(409, "The parts do not match the upload");

			var data = upload.Parts.SelectMany(p => p).ToArray();
			if (data.Length != upload.Size)
				return Error(409, "The parts do not add up to the file size");

			_uploads.Remove(upload.Id);
			_files[upload.FileId] = new StoredFile { Mime = upload.Mime, Data = data, Parts = upload.Parts.Length, Owner = account };
			account.Folders.First(f => f.Id == upload.FolderId).Items++;
			return new { result = true, file_id = upload.FileId };
		}

		/// <summary>
		/// Links serve the file to anyone; the download request serves only its owner.
		/// </summary>
		void ServeFile(HttpListenerResponse response, string fileId, bool ownerOnly, Account account)
		{
			if (fileId == null || !_files.TryGetValue(fileId, out var file) || (ownerOnly && file.Owner != account))
			{
				response.StatusCode = 404;
				return;
			}
			Write(response, file.Mime, file.Data);
		}

		/// <summary>
		/// The browser's part of signing in: a right password sends the code back to the app's link scheme.
		/// </summary>
		void LoginPage(HttpListenerResponse response, System.Collections.Specialized.NameValueCollection form)
		{
			var state = form["state"];
			if (state == null || !_states.Contains(state) || !_accounts.TryGetValue(form["mail"] ?? "", out var account) || account.Password != form["pass"])
			{
				Page(response, 401, LoginForm(state, "Wrong e-mail or password"));
				return;
			}

			var code = NewId();
			_codes[code] = (state, account);
			response.Redirect($"privitix://login/?code={code}&state={state}");
		}

		static string LoginForm(string state, string message)
		{
			return $"<html><body><p>{WebUtility.HtmlEncode(message)}</p><form method=\"post\" action=\"/login\">" +
			       $"<input type=\"hidden\" name=\"state\" value=\"{WebUtility.HtmlEncode(state)}\"/>" +
			       "<input name=\"mail\"/><input type=\"password\" name=\"pass\"/><input type=\"submit\"/></form></body></html>";
		}

		Account Owner(string token)
		{
			return token != null && _tokens.TryGetValue(token, out var account) ? account : null;
		}

		static object User(Account account)
		{
			var packages = account.Paid
				? new object[] { new { id = "pro", is_expired = false, expires = (int)DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds() } }
				: new object[0];
			var features = account.Paid
				? new[] { "s3", "s3_compatible", "do", "box", "dropbox", "ftp", "ftps", "sftp", "webdav", "google_drive", "google_cloud", "youtube", "onedrive", "pcloud" }
					.Select(storage => "storage_" + storage).Append("short_link").Select(id => new { id, status = "active" }).ToArray()
				: new object[0];
			return new { id = account.Id, name = account.Name, mail = account.Mail, role = "user", default_folder_id = account.Folders[0].Id, packages, features };
		}

		/// <summary>
		/// The free plan: limits in force and no paid feature; a paid account has every storage and short links.
		/// </summary>
		object Limits(Account account)
		{
			var files = _files.Values.Where(f => f.Owner == account).ToList();
			return new
			{
				enabled = !account.Paid, temporary_disabled = false, max_file_size = 25L << 20, max_storage_volume = 2L << 30,
				storage_volume = files.Sum(f => (long)f.Data.Length), monthly_upload = 100, uploads_this_period = files.Count,
				allowed_extensions = ""
			};
		}

		static object FolderJson(Folder folder)
		{
			return new { id = folder.Id, title = folder.Title, items_count = folder.Items, access_policy = "private", time = "" };
		}

		static object Error(int code, string description)
		{
			return new { result = false, code, description };
		}

		static string ETag(byte[] data)
		{
			return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
		}

		static string NewId()
		{
			return Guid.NewGuid().ToString("N");
		}

		static void Json(HttpListenerResponse response, object value)
		{
			Write(response, "application/json", JsonSerializer.SerializeToUtf8Bytes(value));
		}

		static void Page(HttpListenerResponse response, int status, string html)
		{
			response.StatusCode = status;
			Write(response, "text/html", Encoding.UTF8.GetBytes(html));
		}

		static void Write(HttpListenerResponse response, string contentType, byte[] data)
		{
			response.ContentType = contentType;
			response.ContentLength64 = data.Length;
			response.OutputStream.Write(data, 0, data.Length);
		}
	}
}
