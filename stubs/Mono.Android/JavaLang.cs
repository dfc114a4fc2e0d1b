// Stand-in for the Java classes that Xamarin.Android's Mono.Android binds (java.io, java.net,
// java.util, java.util.regex), each over its .NET counterpart. Xamarin hands System.IO.Stream
// where Java takes an InputStream or OutputStream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public bool Exists() => System.IO.File.Exists(path) || Directory.Exists(path);
        public bool Mkdir()
        {
            var full = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
            if (Exists() || !Directory.Exists(Path.GetDirectoryName(full))) return false;
            Directory.CreateDirectory(full);
            return true;
        }
        public string AbsolutePath => Path.TrimEndingDirectorySeparator(Path.IsPathRooted(path) ? path : Path.Combine(Directory.GetCurrentDirectory(), path));
        /// <summary>
        /// GetFullPath only normalizes the text of the path, while Java's getCanonicalPath also
        /// resolves symbolic links.
        /// </summary>
        public string CanonicalPath => Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
    }

    public class UnsupportedEncodingException : Java.Lang.Exception
    {
        public UnsupportedEncodingException(string message) : base(message) { }
    }

    public abstract class Reader : Java.Lang.Object
    {
        internal abstract TextReader Text { get; }
    }

    public class InputStreamReader : Reader
    {
        readonly TextReader reader;
        public InputStreamReader(Stream stream) { reader = new StreamReader(stream, new UTF8Encoding(false)); }
        internal override TextReader Text => reader;
    }

    public class BufferedReader : Reader
    {
        readonly Reader reader;
        public BufferedReader(Reader reader) { this.reader = reader; }
        internal override TextReader Text => reader.Text;
        /// <summary>The next line without its end, or null at the end of the stream.</summary>
        public string ReadLine() => reader.Text.ReadLine();
    }

    public abstract class Writer : Java.Lang.Object
    {
        internal abstract TextWriter Text { get; }
        public void Write(string text) => Text.Write(text);
        public void Flush() => Text.Flush();
        public void Close() => Text.Dispose();
    }

    public class FileWriter : Writer
    {
        readonly TextWriter writer;
        public FileWriter(string fileName) { writer = new StreamWriter(fileName, false, new UTF8Encoding(false)); }
        internal override TextWriter Text => writer;
    }

    public class BufferedWriter : Writer
    {
        readonly Writer writer;
        public BufferedWriter(Writer writer) { this.writer = writer; }
        internal override TextWriter Text => writer.Text;
    }

    public class PrintWriter : Writer
    {
        readonly StreamWriter writer;
        /// <summary>
        /// The autoFlush argument is ignored. In Java it would flush only on println, printf and
        /// format, and none of those exist here.
        /// </summary>
        public PrintWriter(Stream stream, bool autoFlush) { writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = false }; }
        internal override TextWriter Text => writer;
        public void Print(string text) => writer.Write(text);
    }

    public class BufferedInputStream : Java.Lang.Object
    {
        readonly Stream stream;
        public BufferedInputStream(Stream stream) { this.stream = stream; }
        /// <summary>Java's read: the count read, or -1 at the end.</summary>
        public int Read(byte[] buffer)
        {
            int count = stream.Read(buffer, 0, buffer.Length);
            // A zero-length buffer gives -1 here, as if the stream had ended, while Java returns 0
            // for it.
            return count == 0 ? -1 : count;
        }
        public void Close() => stream.Close();
    }

    public class BufferedOutputStream : Java.Lang.Object
    {
        readonly Stream stream;
        public BufferedOutputStream(Stream stream) { this.stream = stream; }
        public void Write(byte[] bytes) => stream.Write(bytes, 0, bytes.Length);
        public void Flush() => stream.Flush();
    }

    public class ByteArrayOutputStream : Java.Lang.Object
    {
        readonly MemoryStream bytes = new MemoryStream();
        public void Write(byte[] buffer, int offset, int count) => bytes.Write(buffer, offset, count);
        public void Flush() { }
        public int Size() => (int)bytes.Length;
        public byte[] ToByteArray() => bytes.ToArray();
    }
}

namespace Java.Net
{
    public class ServerSocket : Java.Lang.Object
    {
        readonly TcpListener listener;
        /// <summary>Listens on the port on all of the machine's addresses.</summary>
        public ServerSocket(int port)
        {
            listener = new TcpListener(System.Net.IPAddress.Any, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
        }
        public Socket Accept() => new Socket(listener.AcceptSocket());
        public void Close() => listener.Stop();
    }

    public class Socket : Java.Lang.Object
    {
        readonly System.Net.Sockets.Socket socket;
        readonly NetworkStream stream;
        internal Socket(System.Net.Sockets.Socket socket) { this.socket = socket; stream = new NetworkStream(socket, false); }
        public Stream InputStream => stream;
        public Stream OutputStream => stream;
        public void Close()
        {
            stream.Dispose();
            socket.Close();
        }
    }

    public static class URLConnection
    {
        /// <summary>The MIME type of a file name's extension, or null when it is not known.</summary>
        public static string GuessContentTypeFromName(string fname) =>
            new Microsoft.AspNetCore.StaticFiles.FileExtensionContentTypeProvider().TryGetContentType(fname, out var type) ? type : null;
    }

    public static class URLDecoder
    {
        public static string Decode(string s, string enc)
        {
            Encoding encoding;
            try { encoding = Encoding.GetEncoding(enc); }
            catch (ArgumentException) { throw new Java.IO.UnsupportedEncodingException(enc); }
            // A malformed escape such as a lone % passes through unchanged here, while Java's
            // URLDecoder throws IllegalArgumentException.
            return System.Web.HttpUtility.UrlDecode(s, encoding);
        }
    }

    public class InetAddress : Java.Lang.Object
    {
        internal readonly System.Net.IPAddress Address;
        internal InetAddress(System.Net.IPAddress address) { Address = address; }
        internal static InetAddress Of(System.Net.IPAddress address) =>
            address.AddressFamily == AddressFamily.InterNetwork ? new Inet4Address(address) : new Inet6Address(address);
        public bool IsLoopbackAddress => System.Net.IPAddress.IsLoopback(Address);
        /// <summary>
        /// For IPv6 this gives .NET's compressed form with ::, while Java writes all eight groups.
        /// </summary>
        public string HostAddress => Address.ToString();
    }

    public sealed class Inet4Address : InetAddress
    {
        internal Inet4Address(System.Net.IPAddress address) : base(address) { }
    }

    public sealed class Inet6Address : InetAddress
    {
        internal Inet6Address(System.Net.IPAddress address) : base(address) { }
    }

    public class InterfaceAddress : Java.Lang.Object
    {
        internal InterfaceAddress(UnicastIPAddressInformation info)
        {
            Address = InetAddress.Of(info.Address);
            if (info.Address.AddressFamily == AddressFamily.InterNetwork && !System.Net.IPAddress.IsLoopback(info.Address))
            {
                var address = info.Address.GetAddressBytes();
                var mask = info.IPv4Mask.GetAddressBytes();
                for (int i = 0; i < 4; i++) address[i] |= (byte)~mask[i];
                Broadcast = InetAddress.Of(new System.Net.IPAddress(address));
            }
        }
        public InetAddress Address { get; }
        public InetAddress Broadcast { get; }
    }

    /// <summary>This machine's real network interfaces.</summary>
    public class NetworkInterface : Java.Lang.Object
    {
        readonly System.Net.NetworkInformation.NetworkInterface nic;
        NetworkInterface(System.Net.NetworkInformation.NetworkInterface nic) { this.nic = nic; }

        public static Java.Util.IEnumeration NetworkInterfaces =>
            new Java.Util.Enumeration(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(n => new NetworkInterface(n)));

        public string Name => nic.Name;
        public Java.Util.IEnumeration InetAddresses =>
            new Java.Util.Enumeration(nic.GetIPProperties().UnicastAddresses.Select(a => InetAddress.Of(a.Address)));
        public IList<InterfaceAddress> InterfaceAddresses =>
            nic.GetIPProperties().UnicastAddresses.Select(a => new InterfaceAddress(a)).ToList();
    }
}

namespace Java.Util
{
    public interface IEnumeration
    {
        bool HasMoreElements { get; }
        Java.Lang.Object NextElement();
    }

    internal class Enumeration : IEnumeration
    {
        readonly Queue<Java.Lang.Object> items;
        internal Enumeration(IEnumerable<Java.Lang.Object> items) { this.items = new Queue<Java.Lang.Object>(items); }
        public bool HasMoreElements => items.Count > 0;
        /// <summary>
        /// An empty enumeration throws InvalidOperationException here, while Java throws
        /// NoSuchElementException.
        /// </summary>
        public Java.Lang.Object NextElement() => items.Dequeue();
    }

    public class Locale : Java.Lang.Object
    {
        Locale(string language) { Language = language; }
        /// <summary>The phone's locale.</summary>
        public static Locale Default => new Locale(StandIn.Phone.Language);
        public string Language { get; }
    }

    public class Date : Java.Lang.Object
    {
        public Date() { Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public long Time { get; }
    }

    public class BitSet : Java.Lang.Object
    {
        readonly HashSet<int> bits = new HashSet<int>();
        public void Clear() => bits.Clear();
        /// <summary>
        /// A negative index is stored here, while Java's BitSet throws IndexOutOfBoundsException.
        /// </summary>
        public void Set(int index) => bits.Add(index);
        public bool Get(int index) => bits.Contains(index);
    }
}

namespace Java.Util.Regex
{
    public sealed class Pattern : Java.Lang.Object
    {
        readonly string regex;
        Pattern(string regex) { this.regex = regex; }
        /// <summary>
        /// Nothing is parsed here. A bad pattern fails later, in the Matcher constructor, with
        /// .NET's ArgumentException rather than Java's PatternSyntaxException, and .NET regex
        /// syntax applies.
        /// </summary>
        public static Pattern Compile(string regex) => new Pattern(regex);
        public Matcher Matcher(string input) => new Matcher(regex, input);
    }

    public sealed class Matcher : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Match match;
        internal Matcher(string regex, string input)
        {
            match = System.Text.RegularExpressions.Regex.Match(input, "^(?:" + regex + ")\\z");
        }
        /// <summary>Whether the whole input matches.</summary>
        public bool Matches() => match.Success;
        /// <summary>
        /// A group that took no part in the match, or a number past the last group, gives an empty
        /// string here. Java returns null for the first case and throws IndexOutOfBoundsException
        /// for the second.
        /// </summary>
        public string Group(int group) => match.Success ? match.Groups[group].Value : throw new InvalidOperationException("No match found");
    }
}
