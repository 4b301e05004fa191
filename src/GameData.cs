/*
 * Static wrappers over PlayerPrefs for difficulty, origin screen, current level, unlock flags and
 * gems. Difficulty and level default to 1. Unlock flags are stored as strings and count only when
 * the text is exactly "true". Tank 1 and level 1 always read as unlocked.
 */
using UnityEngine;

public class GameData : MonoBehaviour {

	public static void SetDifficulty(int no) {
		PlayerPrefs.SetInt("Difficulty", no);
	}

	public static int GetDifficulty() {
		return PlayerPrefs.GetInt("Difficulty", 1);
	}

	public static void SetComeFrom(string _from) {
		PlayerPrefs.SetString("ComeFrom", _from);
	}

	public static string GetComeFrom() {
		return PlayerPrefs.GetString("ComeFrom");
	}

	public static int GetLevel() {
		return PlayerPrefs.GetInt("Level", 1);
	}

	public static void SetLevel(int _to) {
		PlayerPrefs.SetInt("Level", _to);
	}

	public static bool IsTankUnlock(int tankNo) {
		// Tank 3 reads the key IsTank3Unlock; a stored "True" or "1" still counts as locked.
		if(PlayerPrefs.GetString("IsTank"+tankNo+"Unlock") == "true" || tankNo == 1) {
			return true;
		}
		return false;
	}

	public static void SetTankiUnlockTo(string boolVal, int tankNo) {
		PlayerPrefs.SetString("IsTank"+tankNo+"Unlock", boolVal);
	}

	public static bool IsPowerUnlock(int powerNo) {
		// No power number is exempt, so every power starts locked.
		if(PlayerPrefs.GetString("IsPower"+powerNo+"Unlock") == "true") {
			return true;
		}
		return false;
	}

	public static void SetPowerUnlockTo(string boolVal, int powerNo) {
		PlayerPrefs.SetString("IsPower"+powerNo+"Unlock", boolVal);
	}

	public static bool IsLevelUnlock(int levelNo) {
		if(PlayerPrefs.GetString("IsLevel"+levelNo+"Unlock") == "true" || levelNo == 1) {
			return true;
		}
		return false;
	}

	public static void SetLevelUnlockTo(string boolVal, int levelNo) {
		PlayerPrefs.SetString("IsLevel"+levelNo+"Unlock", boolVal);
	}

	public static void SetGems(int val) {
		PlayerPrefs.SetInt("Gems", val);
	}

	public static int GetGems() {
		// With no saved value this returns 0.
		return PlayerPrefs.GetInt("Gems");
	}

}
