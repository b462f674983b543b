/*
 * On click, writes each configured key and bool value to ObscuredPrefs, skipping null entries and
 * empty keys; a repeated key ends with the value of its last entry.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace VelvoNia.UIParts {
	public class ObscuredPrefsButton : MonoBehaviour {
		public List<BoolKeyValuePair> ObsPrefsBool = new List<BoolKeyValuePair>();

		private void OnClick() {
			if (ObsPrefsBool != null) {
				foreach (BoolKeyValuePair keyValuePair in ObsPrefsBool) {
					if (keyValuePair != null && !string.IsNullOrEmpty(keyValuePair.Key)) {
						ObscuredPrefs.SetBool(keyValuePair.Key, keyValuePair.Value);
					}
				}
			}
		}
	}
}
