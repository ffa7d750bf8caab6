// Stand-in for the Kactus payroll application server: speaks net.tcp (binary session encoding) on loopback and
// dispatches each IPayrollService operation to a PayrollService, one per connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using System.Xml;
using PayrollClient.ServiceReference;
namespace PayrollServer
{
	public class PayrollServer : IDisposable
	{
		private const string Ns = "http://kactus";
		private static readonly Type[] KnownTypes = new[] { typeof(object[]) };
		private readonly TcpListener listener;
		private readonly List<TcpClient> clients = new List<TcpClient>();
		private readonly Dictionary<string, List<object>> rows = new Dictionary<string, List<object>>();
		public List<PayrollService> Sessions { get; } = new List<PayrollService>();
		public int Port { get; }

		public PayrollServer(int port)
		{
			this.listener = new TcpListener(IPAddress.Loopback, port);
			this.listener.Start();
			this.Port = ((IPEndPoint)this.listener.LocalEndpoint).Port;
			Task.Run(this.AcceptLoop);
		}

		private async Task AcceptLoop()
		{
			try
			{
				while (true)
				{
					TcpClient client = await this.listener.AcceptTcpClientAsync();
					lock (this.clients)
					{
						this.clients.Add(client);
					}
					_ = Task.Run(() => this.Serve(client));
				}
			}
			catch (Exception)
			{
				// the listener was stopped
			}
		}

		private void Serve(TcpClient client)
		{
			PayrollService service = new PayrollService(this.rows);
			lock (this.Sessions)
			{
				this.Sessions.Add(service);
			}
			MessageEncoder encoder = new BinaryMessageEncodingBindingElement().CreateMessageEncoderFactory().CreateSessionEncoder();
			BufferManager buffers = BufferManager.CreateBufferManager(0, int.MaxValue);
			try
			{
				using (client)
				{
					NetworkStream stream = client.GetStream();
					// preamble: version, mode, via, encoding, then the end of the preamble
					Expect(stream, 0x00); stream.ReadByte(); stream.ReadByte();
					Expect(stream, 0x01); stream.ReadByte();
					Expect(stream, 0x02); ReadBytes(stream, ReadSize(stream));
					Expect(stream, 0x03); stream.ReadByte();
					Expect(stream, 0x0C);
					stream.WriteByte(0x0B);
					int record;
					while ((record = stream.ReadByte()) == 0x06)
					{
						Message request = encoder.ReadMessage(new ArraySegment<byte>(ReadBytes(stream, ReadSize(stream))), buffers, encoder.ContentType);
						Message reply = Dispatch(service, request);
						reply.Headers.RelatesTo = request.Headers.MessageId;
						ArraySegment<byte> bytes = encoder.WriteMessage(reply, int.MaxValue, buffers);
						stream.WriteByte(0x06);
						uint size = (uint)bytes.Count;
						while (size >= 0x80)
						{
							stream.WriteByte((byte)(size | 0x80));
							size >>= 7;
						}
						stream.WriteByte((byte)size);
						stream.Write(bytes.Array, bytes.Offset, bytes.Count);
					}
					if (record == 0x07)
					{
						service.Ended = true;
						stream.WriteByte(0x07);
					}
				}
			}
			catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
			{
				// the connection dropped
			}
		}

		private static Message Dispatch(PayrollService service, Message request)
		{
			string action = request.Headers.Action;
			string operation = action.Substring(action.LastIndexOf('/') + 1);
			MethodInfo method = typeof(IPayrollService).GetMethod(operation);
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = new object[parameters.Length];
			XmlDictionaryReader reader = request.GetReaderAtBodyContents();
			reader.ReadStartElement(operation, Ns);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (!parameters[i].IsOut)
				{
					reader.MoveToContent();
					args[i] = Serializer(parameters[i].ParameterType, parameters[i].Name).ReadObject(reader);
				}
			}
			try
			{
				// the application server refuses every call but the login until a session is open
				if (operation != "ProgramLogin" && service.User == null)
				{
					throw new FaultException("No hay una sesión iniciada en el servidor de aplicaciones");
				}
				object result = method.Invoke(service, args);
				return Message.CreateMessage(request.Version, action + "Response", new ReplyWriter(operation, method, result, args));
			}
			catch (Exception ex) when ((ex.InnerException ?? ex) is FaultException fault)
			{
				return Message.CreateMessage(request.Version, new FaultCode("Sender"), fault.Message, "http://www.w3.org/2005/08/addressing/soap/fault");
			}
		}

		private static DataContractSerializer Serializer(Type type, string name)
		{
			return new DataContractSerializer(type.IsByRef ? type.GetElementType() : type, name, Ns, KnownTypes);
		}

		private static void Expect(Stream stream, int record)
		{
			if (stream.ReadByte() != record)
			{
				throw new IOException("Registro net.tcp inesperado");
			}
		}

		private static int ReadSize(Stream stream)
		{
			int size = 0;
			for (int shift = 0; ; shift += 7)
			{
				int b = stream.ReadByte();
				if (b < 0)
				{
					throw new EndOfStreamException();
				}
				size |= (b & 0x7F) << shift;
				if (b < 0x80)
				{
					return size;
				}
			}
		}

		private static byte[] ReadBytes(Stream stream, int count)
		{
			byte[] bytes = new byte[count];
			stream.ReadExactly(bytes, 0, count);
			return bytes;
		}

		public void Dispose()
		{
			this.listener.Stop();
			lock (this.clients)
			{
				this.clients.ForEach(client => client.Close());
			}
		}

		private class ReplyWriter : BodyWriter
		{
			private readonly string operation;
			private readonly MethodInfo method;
			private readonly object result;
			private readonly object[] args;

			public ReplyWriter(string operation, MethodInfo method, object result, object[] args) : base(true)
			{
				this.operation = operation;
				this.method = method;
				this.result = result;
				this.args = args;
			}

			protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
			{
				writer.WriteStartElement(this.operation + "Response", Ns);
				if (this.method.ReturnType != typeof(void))
				{
					Serializer(this.method.ReturnType, this.operation + "Result").WriteObject(writer, this.result);
				}
				ParameterInfo[] parameters = this.method.GetParameters();
				for (int i = 0; i < parameters.Length; i++)
				{
					if (parameters[i].ParameterType.IsByRef)
					{
						Serializer(parameters[i].ParameterType, parameters[i].Name).WriteObject(writer, this.args[i]);
					}
				}
				writer.WriteEndElement();
			}
		}
	}
}
