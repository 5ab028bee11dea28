/*
 * Carries the last option greeks for one token and converts them to and from a packet: exchange,
 * token, timestamp and sixteen doubles. Unlike the request, it passes true to both GetPacketBody
 * and CompletePacket. The array result reuses this type for each token's entry, parsing those
 * nested packets without AES_key.
 */
using System;
using System.Runtime.InteropServices;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Last option greeks
	/// </summary>
	[ComVisible(false)]
	public class DS_LastQuoteOptionGreeksResult : IQuery
	{
		/// <summary>
		/// Virtual and read inside the byte-array constructor, so a derived override decides which
		/// id that constructor checks, even before the derived constructor runs.
		/// </summary>
		public virtual byte MsgID { get { return (byte)CMD.LastQuoteOptionGreeksResult; } }
		/// <summary>
		/// Gives the same key as DS_LastQuoteOptionGreeksRequest for equal Exchange and Token,
		/// which lets a reply be matched to its query.
		/// </summary>
		public virtual string RefState { get { return ("LASTQUOTEOPTIONGREEKS:" + Exchange + Token).ToUpper(); } }
		public string Exchange { get; set; }
		public string Token { get; set; }
		public DateTime Timestamp { get; set; }
		public double Charm { get; set; }
		public double Color { get; set; }
		public double DTR { get; set; }
		public double Delta { get; set; }
		public double Gamma { get; set; }
		public double IV { get; set; }
		public double IVVwap { get; set; }
		public double Speed { get; set; }
		public double Theta { get; set; }
		public double ThetaGammaRatio { get; set; }
		public double ThetaVegaRatio { get; set; }
		public double Vanna { get; set; }
		public double Vega { get; set; }
		public double Veta { get; set; }
		public double Volga { get; set; }
		public double Zomma { get; set; }

		public DS_LastQuoteOptionGreeksResult() { }

		public DS_LastQuoteOptionGreeksResult(byte[] value, byte[] AES_key = null)
		{
			byte[] data = Factory.GetPacketBody(MsgID, value, AES_key, true);
			if(data != null)
			{
				BytesReader r = new BytesReader(data);
				Exchange = r.GetString();
				Token = r.GetString();
				Timestamp = r.GetDateTime();
				// The sixteen doubles follow in a fixed order from Charm to Zomma, and GetBytes
				// writes them in the same order.
				Charm = r.GetDouble();
				Color = r.GetDouble();
				DTR = r.GetDouble();
				Delta = r.GetDouble();
				Gamma = r.GetDouble();
				IV = r.GetDouble();
				IVVwap = r.GetDouble();
				Speed = r.GetDouble();
				Theta = r.GetDouble();
				ThetaGammaRatio = r.GetDouble();
				ThetaVegaRatio = r.GetDouble();
				Vanna = r.GetDouble();
				Vega = r.GetDouble();
				Veta = r.GetDouble();
				Volga = r.GetDouble();
				Zomma = r.GetDouble();
			}
		}

		public byte[] GetBytes(byte[] AES_key = null)
		{
			BytesWriter w = new BytesWriter();
			w.SetData(Exchange);
			w.SetData(Token);
			w.SetData(Timestamp);
			w.SetData(Charm);
			w.SetData(Color);
			w.SetData(DTR);
			w.SetData(Delta);
			w.SetData(Gamma);
			w.SetData(IV);
			w.SetData(IVVwap);
			w.SetData(Speed);
			w.SetData(Theta);
			w.SetData(ThetaGammaRatio);
			w.SetData(ThetaVegaRatio);
			w.SetData(Vanna);
			w.SetData(Vega);
			w.SetData(Veta);
			w.SetData(Volga);
			w.SetData(Zomma);
			return Factory.CompletePacket(MsgID, w.GetBytes(), AES_key, true);
		}
	}
}
