// Stand-in for the feed server that the third feed kind publishes to. The real server manages
// other machines and cannot be had, so this one is a small local HTTP endpoint: PUT stores the
// request body as the file at the request's path under the folder it is given, DELETE removes the
// file or folder at that path. It listens at the address its starter gives it, never a fixed one.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace FeedServer
{
    /// <summary>
    /// A local feed server that stores what is published to it under a folder.
    /// </summary>
    public sealed class FeedServerEndpoint : IDisposable
    {
        private readonly string _rootFolder;
        private readonly HttpListener _listener = new HttpListener();

        /// <param name="rootFolder">The folder that receives the published files.</param>
        /// <param name="address">The address to listen at, for example http://localhost:port/.</param>
        public FeedServerEndpoint(string rootFolder, string address)
        {
            _rootFolder = rootFolder;
            _listener.Prefixes.Add(address.EndsWith("/") ? address : address + "/");
        }

        /// <summary>
        /// Starts answering requests.
        /// </summary>
        public void Start()
        {
            _listener.Start();
            Task.Run(ServeAsync);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var relativePath = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/');
            var path = Path.Combine(_rootFolder, relativePath.Replace('/', Path.DirectorySeparatorChar));
            var response = context.Response;
            try
            {
                switch (context.Request.HttpMethod)
                {
                    case "PUT":
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        using (var file = File.Create(path))
                        {
                            context.Request.InputStream.CopyTo(file);
                        }
                        response.StatusCode = (int)HttpStatusCode.Created;
                        break;
                    case "DELETE":
                        if (Directory.Exists(path))
                        {
                            Directory.Delete(path, true);
                        }
                        else if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        else
                        {
                            response.StatusCode = (int)HttpStatusCode.NotFound;
                            break;
                        }
                        response.StatusCode = (int)HttpStatusCode.NoContent;
                        break;
                    default:
                        response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                        break;
                }
            }
            catch (IOException)
            {
                response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
            response.Close();
        }
    }
}
