/*
 * Asks a server for the administrative region at a coordinate and turns the reply into a
 * SearchCityResult. AsyncRequest formats the URL from RequestFormat and hands it to the base
 * AsyncCallback, with ParseSearchCityResult as the parser. The parser reads the body as GBK text.
 * It returns null when the reply fails the pattern or when its message code is not 0.
 */
#region Using Directives

using System;
using System.IO;
using System.Text.RegularExpressions;

using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Text;

#endregion Using Directives

namespace Elnodor.LBS.View
{
	public class SearchCityProtocol:CallbackNetProtocol{
		public class Args
		{
			public int Longitude;
			public int Latitude;
		}

		public class Result : CallbackResult<SearchCityResult>
		{
		}

		/// <summary>
		/// Placeholders are host, port, longitude and latitude, in that order. Because this is a
		/// public static field, a change applies to every instance.
		/// </summary>
		public static string RequestFormat = "http://{0}:{1}/bottle_app_quavilor/poi/city.cgi?pos_lon={2}&pos_lat={3}";
		private const string DEFAULT_REQUEST_FORMAT = "http://{0}:{1}/bottle_app_quavilor/poi/city.cgi?pos_lon={2}&pos_lat={3}";
		/// <summary>
		/// Keys must appear in exactly this order, with no spaces. The trailing dist part may be
		/// absent, and then the dist group is empty.
		/// </summary>
		private static readonly Regex returnFormat = new Regex(@"{""message"":(?<result>\d+),""admin_code"":""(?<code>\d*)"",""province"":""(?<province>\w*)"",""city"":""(?<city>\w*)""(,""dist"":""(?<dist>\w*)""}|)");
		
		public SearchCityProtocol(string domainName, UInt16 port)
			: base(domainName, port)
		{
		}
		private string GenerateRequestURL(Args args)
		{
			return string.Format(RequestFormat, DomainName, Port, args.Longitude, args.Latitude);
		}

		private SearchCityResult ParseSearchCityResult(Stream stream, Args args)
		{
			StreamReader reader = new StreamReader(stream, GBKEncoding.GBK);
			string result = reader.ReadToEnd();

			Match match = returnFormat.Match(result);
			if (!match.Success)
			{
				return null;
			}

			Group strResult = match.Groups["result"];
			if (strResult == null)
			{
				return null;
			}

			// Only the code "0" counts as success; "1" or any other digits give null.
			bool resultSucceed = strResult.Value == "0";
			if (!resultSucceed)
			{
				return null;
			}

			SearchCityResult searchResult = new SearchCityResult();
			searchResult.AdminCode = match.Groups["code"].Value;
			searchResult.ProvinceName = match.Groups["province"].Value;
			searchResult.CityName = match.Groups["city"].Value;
			// Groups that did not take part in the match give an empty Value, so DistName is ""
			// when the reply has no dist.
			searchResult.DistName = match.Groups["dist"].Value;
			return searchResult;
		}

		public void AsyncRequest(Args args, NetProtocolCallback<Args, Result> callback)
		{
			AsyncCallback(GenerateRequestURL(args), args,
				new Result(), callback,
				new Func<Stream, Args, SearchCityResult>(ParseSearchCityResult));
		}

	}
}
