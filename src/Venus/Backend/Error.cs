/*
 * Lists the backend error codes that IBackendAPI promises fail with, grouped by hundreds. General
 * failures start at 100, then credentials at 300, Facebook at 400, wallet at 500 and store at 600.
 * Characters follow at 700, achievements at 800, blobs at 900, runs at 1000 and leaderboards at
 * 1100.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;

namespace NORLAFEN.Venus.Backend
{
	public enum Error
	{
		/// <summary>
		/// Zero is also the default of any Error field, so an unset value reads as None.
		/// </summary>
		None = 0,

		Unknown = 100,
		Timeout = 101,
		Invalid = 102,
		NotImplemented = 103,
		NotAuthenticated = 104,
		SerilizationError = 105,

		/// <summary>
		/// Values are set explicitly, so adding a member never renumbers the others; no group uses
		/// the 200s.
		/// </summary>
		CredentialsUsernameTaken = 300,
		CredentialsInvalid = 301,
		CredentialsToManyLoginAttempts = 302,

		FacebookAccountAlreadyLinked = 400,
		FacebookAccountNotLinked = 401,
		FacebookAccountCannotBeUnlinked = 402,
		FacebookAccountIsCoppaRestricted = 403,
		FacebookAccessTokenInvalid = 404,
		FacebookAccountSwitch = 405,

		WalletInvalidCurrency = 500,
		WalletInvalidAmount = 501,
		WalletInsufficientFunds = 502,

		StoreInvalidGood = 600,
		StoreDisabledGood = 601,
		StoreInvalidCurrency = 602,
		StoreInsufficientFunds = 603,
		/// <summary>
		/// Codes 604 to 609 deal with in-app purchase receipts and store setup, and the codes
		/// before them with goods and funds.
		/// </summary>
		StoreIapReceiptValidationFailed = 604,
		StoreIapSandboxReceipt = 605,
		StoreIapStoreUnavailable = 606,
		StoreIapDuplicateTransaction = 607,
		StoreIapNoMatchingVirtualGood = 608,
		StoreIapGooglePlayPublicKeyNotConfigured = 609,

		CharacterInvalid = 700,
		CharacterAlreadyUnlocked = 701,
		CharacterNotLocked = 702,
		CharacterFailedToUnlock = 703,
		CharacterFailedToLock = 704,

		AchievementNotFound = 800,
		AchievementAlreadyClaimed = 801,
		AchievementNotClaimed = 802,
		AchievementFailedToClaim = 803,
		AchievementFailedToUnclaim = 804,

		BlobNotFound = 900,
		BlobInvalidKind = 901,
		BlobInvalidBlob = 902,
		BlobUnableToPersist = 903,

		RunInvalidMap = 1000,
		RunInvalidLevel = 1001,
		RunInvalidLevelIndex = 1002,
		RunInvalidLevelType = 1003,
		RunInvalidScore = 1004,
		RunInvalidCharacter = 1005,
		RunCharacterNotOwned = 1006,

		LeaderboardInvalidMap = 1100,
		LeaderboardInvalidLevel = 1101,
		LeaderboardNotFound = 1102,
	}
}
