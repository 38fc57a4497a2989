/*
 * Serializable manifest data: a ManifestState followed by string version, platform, endpoint and
 * asset bundle.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Venus.Backend
{
	[Serializable]
	public struct Manifest
	{
		public ManifestState State;

		public string Version;

		public string Platform;

		public string Endpoint;

		public string AssetBundle;
	}
}
