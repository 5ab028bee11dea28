/*
 * Reply packet with an application's access parameters, echoing the request it answers. GetBytes
 * appends the request's own bytes and then a field block, each as a length-prefixed block, and the
 * byte constructor reads index 0 as the request and index 1 as the fields, so the two orders must
 * stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Packet with access parameters of an application
	/// </summary>
	[ComVisible(false)]
	public class DS_ApplicationAccessResult : IQuery
	{
		public byte MsgID { get { return (byte)CMD.ApplicationAccessResult; } }
		/// <summary>
		/// Without an echoed request RefState is empty, so the result's RefState equals its
		/// request's only when Request is set.
		/// </summary>
		public string RefState { get { return (Request == null) ? string.Empty : Request.RefState; } }
		public DS_ApplicationAccessRequest Request { get; set; }
		public string UserName { get; set; }
		public string UserEmail { get; set; }
		public string PhoneNumber { get; set; }
		public string StreamAPIEndpoint { get; set; }
		public string StreamAPIKey { get; set; }
		public string ErrorMessage { get; set; }
		public bool Premium { get; set; }
		public bool Activated { get; set; }
		public bool Enabled { get; set; }
		public DateTime? LicenseExpiration { get; set; }

		public DS_ApplicationAccessResult() { }

		public DS_ApplicationAccessResult(byte[] value, byte[] AES_key = null)
		{
			// The last argument is true here and in GetBytes, where the request packet passes
			// false on both sides.
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if (data != null)
			{
				List<byte[]> values = Factory.GetBlockPackages(data);
				if (values.Count > 0)
					Request = new DS_ApplicationAccessRequest(values[0]);
				if (values.Count > 1)
				{
					BytesReader r = new BytesReader(values[1]);
					UserName = r.GetString();
					UserEmail = r.GetString();
					PhoneNumber = r.GetString();
					StreamAPIEndpoint = r.GetString();
					StreamAPIKey = r.GetString();
					ErrorMessage = r.GetString();
					Premium = r.GetBool();
					Activated = r.GetBool();
					Enabled = r.GetBool();
					// The nullable comes last: one flag byte, then the DateTime only if present.
					LicenseExpiration = r.GetNullableDateTime();
				}
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			byte[] result = new byte[0];
			result = BytesWriter.InsertBytes(Request.GetBytes(), result);
			BytesWriter w = new BytesWriter();
			w.SetData(UserName);
			w.SetData(UserEmail);
			w.SetData(PhoneNumber);
			w.SetData(StreamAPIEndpoint);
			w.SetData(StreamAPIKey);
			w.SetData(ErrorMessage);
			w.SetData(Premium);
			w.SetData(Activated);
			w.SetData(Enabled);
			w.SetData(LicenseExpiration);
			result = BytesWriter.InsertBytes(w.GetBytes(), result);
			return Factory.CompletePacket(MsgID, result, AES_key, true);
		}
	}
}
