/*
 * Checks single packet types at the byte level. A null string and the RefState survive a round
 * trip, bytes read under the wrong command or cut short give null, and a payload written with a
 * key reads back only with that same key.
 */
using System;
using System.Collections.Generic;
using nimbleStream.DataStream;
using Xunit;

namespace Security.Tests
{
	public class WireTests
	{
		[Fact]
		public void FundamentalPacketKeepsANullStringAndItsRefState()
		{
			var data = new DS_FundamentalDataResult
			{
				Request = new DS_FundamentalDataRequest { Instrument = "sbin", FrequrencyCode = "A", IndicatorCode = "GDP" },
				Result = new List<DS_FundamentalDataResultItem> { new DS_FundamentalDataResultItem { FrequrencyCode = "Q", IndicatorCode = null } }
			};
			var back = new DS_FundamentalDataResult(data.GetBytes());
			// RefState joins the upper-cased instrument with the frequency and indicator codes:
			// "sbin", "A" and "GDP" give "SBINAGDP".
			Assert.Equal("FUNDAMENTALDATA:SBINAGDP", back.RefState);
			Assert.Null(back.Result[0].IndicatorCode);
			Assert.Equal("Q", back.Result[0].FrequrencyCode);
		}

		[Fact]
		public void PacketWithAnotherMsgIdReadsAsNull()
		{
			var bytes = new DS_FundamentalDataRequest { Instrument = "X" }.GetBytes();
			// Both a data request's bytes read as an indicators request and a buffer holding only
			// the command byte yield null instead of a packet.
			Assert.Null(Factory.GetPacketBody((byte)CMD.FundamentalIndicatorsRequest, bytes, null, false));
			Assert.Null(Factory.GetPacketBody((byte)CMD.FundamentalDataRequest, new byte[] { (byte)CMD.FundamentalDataRequest }, null, false));
		}

		[Fact]
		public void AesPacketReadsBackOnlyWithItsKey()
		{
			var key = new byte[32];
			var otherKey = new byte[32];
			// Fixed seeds make the two 32-byte keys repeatable and different from each other.
			new Random(7).NextBytes(key);
			new Random(8).NextBytes(otherKey);
			var result = new DS_FundamentalInstrumentsResult { Request = new DS_FundamentalInstrumentsRequest(), Result = new List<DS_StringType> { new DS_StringType { Value = "INFY" }, new DS_StringType() } };
			var bytes = result.GetBytes(key);
			// Each value is followed by ", ", so "INFY" and an unset value give "INFY, , ".
			Assert.Equal("INFY, , ", new DS_FundamentalInstrumentsResult(bytes, key).ToString());
			Assert.ThrowsAny<Exception>(() => new DS_FundamentalInstrumentsResult(bytes, otherKey));
			Assert.ThrowsAny<Exception>(() => new DS_FundamentalInstrumentsResult(bytes));
		}
	}
}
