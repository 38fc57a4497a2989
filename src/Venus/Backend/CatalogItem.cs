/*
 * Identifies a catalog item by its kind, either Character or Currency, and by its string ID.
 */
using UnityEngine.Purchasing;
using NORLAFEN.Venus.Analytics;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using NORLAFEN.RunnerCore.Entities;

namespace NORLAFEN.Venus.Backend
{
	public struct CatalogItem
	{
		public CatalogItemKind Kind;
		public string ID;
	}
}
