/*
 * Round-trips every concrete IQuery packet type through its byte form. Fill builds each packet
 * with distinct values from a rising seed, recursing into list elements and public setters.
 * ReadBack rebuilds the packet from GetBytes through the type's constructor, and the JSON of the
 * original and the copy must match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using nimbleStream.DataStream;
using Xunit;

namespace Security.Tests
{
	public class PacketTests
	{
		int _seed;

		/// <summary>
		/// Each call takes the next seed, so sibling fields get different values and a field read
		/// into the wrong slot shows up; seed 3 gives "s3", 3, 3000 or 3.5 depending on the type.
		/// </summary>
		object Fill(Type type)
		{
			var number = ++_seed;
			var plain = Nullable.GetUnderlyingType(type) ?? type;
			if (plain == typeof(string)) return "s" + number;
			if (plain == typeof(bool)) return number % 2 == 0;
			if (plain == typeof(byte)) return (byte)number;
			if (plain == typeof(int)) return number;
			if (plain == typeof(long)) return number * 1000L;
			if (plain == typeof(double)) return number + 0.5;
			if (plain == typeof(DateTime)) return new DateTime(2020, 1, 1).AddMinutes(number);
			// Enum values are the seed modulo 6, so only 0 to 5 are used.
			if (plain.IsEnum) return Enum.ToObject(plain, number % 6);
			var value = Activator.CreateInstance(plain);
			if (value is IList list)
			{
				// Two elements per list make both order and count visible in the comparison.
				list.Add(Fill(plain.GetGenericArguments()[0]));
				list.Add(Fill(plain.GetGenericArguments()[0]));
				return list;
			}
			foreach (var property in plain.GetProperties().Where(candidate => candidate.CanWrite && candidate.SetMethod.IsPublic))
				property.SetValue(value, Fill(property.PropertyType));
			return value;
		}

		static T ReadBack<T>(T packet) where T : IQuery
		{
			return (T)Activator.CreateInstance(packet.GetType(), packet.GetBytes(null), null);
		}

		[Fact]
		public void EveryPacketReadsBackEveryField()
		{
			var types = typeof(IQuery).Assembly.GetTypes().Where(type => typeof(IQuery).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract).ToList();
			Assert.True(types.Count > 70);
			foreach (var type in types)
			{
				var packet = (IQuery)Fill(type);
				// The type-name prefix makes a failing assert show which packet differed.
				Assert.Equal(type.Name + JsonSerializer.Serialize(packet, type), type.Name + JsonSerializer.Serialize(ReadBack(packet), type));
			}
		}

		[Fact]
		public void NullListsAndLimitationPartsReadBack()
		{
			var exchanges = ReadBack(new DS_ExchangesResult { Request = new DS_ExchangesRequest() });
			Assert.Equal("EXCHANGES", exchanges.RefState);
			// A Result that was never set reads back as an empty list, not as null.
			Assert.Empty(exchanges.Result);

			var limitation = ReadBack(new DS_LimitationResult { Request = new DS_LimitationRequest { Xml = true } });
			Assert.True(limitation.Request.Xml);
			Assert.Null(limitation.GeneralParams);
			Assert.Null(limitation.AllowedExchanges);
			Assert.Null(limitation.AllowedFunctions);
			Assert.Null(limitation.HistoryLimitation);
		}
	}
}
