// Stand-in for the GameSparks SDK's API (GameSparks.Api): the typed requests the game sends, the responses it reads
// and the message handler of the messages the server pushes. Each request is the JSON object the SDK sends.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	public class GSMessage
	{
		private readonly GSData _data;

		public GSMessage(GSData data)
		{
			_data = data;
		}

		public string JSONString => _data.JSON;
	}
}

namespace GameSparks.Api
{
	public static class GSMessageHandler
	{
		public static Action<Messages.GSMessage> _AllMessages;
	}
}

namespace GameSparks.Api.Requests
{
	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		public LogEventRequest() : base(".LogEventRequest") { }
		public LogEventRequest SetEventKey(string eventKey) => Set("eventKey", eventKey);
		public LogEventRequest SetEventAttribute(string key, string value) => Set(key, value);
		public LogEventRequest SetEventAttribute(string key, long value) => Set(key, value);
		public LogEventRequest SetEventAttribute(string key, GSData value) => Set(key, value);
	}

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest") { }
		public DeviceAuthenticationRequest SetDeviceId(string deviceId) => Set("deviceId", deviceId);
		public DeviceAuthenticationRequest SetDeviceOS(string deviceOS) => Set("deviceOS", deviceOS);
	}

	public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
	{
		public AuthenticationRequest() : base(".AuthenticationRequest") { }
		public AuthenticationRequest SetUserName(string userName) => Set("userName", userName);
		public AuthenticationRequest SetPassword(string password) => Set("password", password);
	}

	public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
	{
		public RegistrationRequest() : base(".RegistrationRequest") { }
		public RegistrationRequest SetUserName(string userName) => Set("userName", userName);
		public RegistrationRequest SetPassword(string password) => Set("password", password);
		public RegistrationRequest SetDisplayName(string displayName) => Set("displayName", displayName);
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest() : base(".FacebookConnectRequest") { }
		public FacebookConnectRequest SetAccessToken(string accessToken) => Set("accessToken", accessToken);
		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) => Set("doNotLinkToCurrentPlayer", value);
		public FacebookConnectRequest SetErrorOnSwitch(bool value) => Set("errorOnSwitch", value);
	}

	public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
	{
		public AccountDetailsRequest() : base(".AccountDetailsRequest") { }
	}

	public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
	{
		public ChangeUserDetailsRequest() : base(".ChangeUserDetailsRequest") { }
		public ChangeUserDetailsRequest SetUserName(string userName) => Set("userName", userName);
		public ChangeUserDetailsRequest SetNewPassword(string newPassword) => Set("newPassword", newPassword);
		public ChangeUserDetailsRequest SetOldPassword(string oldPassword) => Set("oldPassword", oldPassword);
	}

	public class ListVirtualGoodsRequest : GSTypedRequest<ListVirtualGoodsRequest, ListVirtualGoodsResponse>
	{
		public ListVirtualGoodsRequest() : base(".ListVirtualGoodsRequest") { }
		public ListVirtualGoodsRequest SetIncludeDisabled(bool includeDisabled) => Set("includeDisabled", includeDisabled);
	}

	public class BuyVirtualGoodsRequest : GSTypedRequest<BuyVirtualGoodsRequest, BuyVirtualGoodResponse>
	{
		public BuyVirtualGoodsRequest() : base(".BuyVirtualGoodsRequest") { }
		public BuyVirtualGoodsRequest SetShortCode(string shortCode) => Set("shortCode", shortCode);
		public BuyVirtualGoodsRequest SetCurrencyShortCode(string currencyShortCode) => Set("currencyShortCode", currencyShortCode);
		public BuyVirtualGoodsRequest SetQuantity(long quantity) => Set("quantity", quantity);
	}

	public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
	{
		public GooglePlayBuyGoodsRequest() : base(".GooglePlayBuyGoodsRequest") { }
		public GooglePlayBuyGoodsRequest SetCurrencyCode(string currencyCode) => Set("currencyCode", currencyCode);
		public GooglePlayBuyGoodsRequest SetSignature(string signature) => Set("signature", signature);
		public GooglePlayBuyGoodsRequest SetSignedData(string signedData) => Set("signedData", signedData);
		public GooglePlayBuyGoodsRequest SetUniqueTransactionByPlayer(bool value) => Set("uniqueTransactionByPlayer", value);
		public GooglePlayBuyGoodsRequest SetSubUnitPrice(double subUnitPrice) => Set("subUnitPrice", subUnitPrice);
	}

	public class IOSBuyGoodsRequest : GSTypedRequest<IOSBuyGoodsRequest, BuyVirtualGoodResponse>
	{
		public IOSBuyGoodsRequest() : base(".IOSBuyGoodsRequest") { }
		public IOSBuyGoodsRequest SetCurrencyCode(string currencyCode) => Set("currencyCode", currencyCode);
		public IOSBuyGoodsRequest SetReceipt(string receipt) => Set("receipt", receipt);
		public IOSBuyGoodsRequest SetSandbox(bool sandbox) => Set("sandbox", sandbox);
		public IOSBuyGoodsRequest SetUniqueTransactionByPlayer(bool value) => Set("uniqueTransactionByPlayer", value);
		public IOSBuyGoodsRequest SetSubUnitPrice(double subUnitPrice) => Set("subUnitPrice", subUnitPrice);
	}
}

namespace GameSparks.Api.Responses
{
	public class LogEventResponse : GSTypedResponse { public LogEventResponse(GSData data) : base(data) { } }
	public class ChangeUserDetailsResponse : GSTypedResponse { public ChangeUserDetailsResponse(GSData data) : base(data) { } }
	public class BuyVirtualGoodResponse : GSTypedResponse { public BuyVirtualGoodResponse(GSData data) : base(data) { } }

	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData data) : base(data) { }
		public string UserId => response.GetString("userId");
	}

	public class RegistrationResponse : AuthenticationResponse
	{
		public RegistrationResponse(GSData data) : base(data) { }
	}

	public class AccountDetailsResponse : GSTypedResponse
	{
		public AccountDetailsResponse(GSData data) : base(data) { }
		public string UserId => response.GetString("userId");
		public string DisplayName => response.GetString("displayName");
		public GSData ExternalIds => response.GetGSData("externalIds");
	}

	public class ListVirtualGoodsResponse : GSTypedResponse
	{
		public ListVirtualGoodsResponse(GSData data) : base(data) { }
		public IEnumerable<_VirtualGood> VirtualGoods => response.GetList("virtualGoods").Select(good => new _VirtualGood(good));

		public class _VirtualGood : GSTypedResponse
		{
			public _VirtualGood(GSData data) : base(data) { }
			public string Type => response.GetString("type");
			public string ShortCode => response.GetString("shortCode");
			public string Name => response.GetString("name");
			public string Description => response.GetString("description");
			public string GooglePlayProductId => response.GetString("googlePlayProductId");
			public string IosAppStoreProductId => response.GetString("iosAppStoreProductId");
			public GSData CurrencyCosts => response.GetGSData("currencyCosts");
		}
	}
}
