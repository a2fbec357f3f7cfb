/*
 * Stores a skill-point count for each stat, with a per-point factor and caps for critical rate and
 * critical power. The counts are saved to PlayerPrefs under one key per stat. Save writes all
 * seven counts and flushes them. Load reads them back, and any missing key gives 0. Save and Load
 * never apply the factors or caps.
 */
using UnityEngine;

public class Skills : MonoBehaviour {

    public int HealthSP;
    public int ManaSP;
    public int AttackSP;
    public int DefenceSP;
    public int CastSpeedSP;
    public int CriticalRateSP;
    public int CriticalPowerSP;

    public float HealthFactor = 0.1f;
    public float ManaFactor = 0.1f;
    public float AttackFactor = 0.2f;
    public float DefenceFactor = 0.1f;
    public float CastSpeedFactor = 0.05f;
    public float CriticalRateFactor = 0.05f;
    public float CriticalPowerFactor = 0.1f;

    public int MaxCriticalRateSP = 90;
    public int MaxCriticalPowerSP = 60;

	public void Save() {
		PlayerPrefs.SetInt("HealthSP", HealthSP);
		PlayerPrefs.SetInt("ManaSP", ManaSP);
		PlayerPrefs.SetInt("AttackSP", AttackSP);
		PlayerPrefs.SetInt("DefenceSP", DefenceSP);
		PlayerPrefs.SetInt("CastSpeedSP", CastSpeedSP);
		PlayerPrefs.SetInt("CriticalRateSP", CriticalRateSP);
		PlayerPrefs.SetInt("CriticalPowerSP", CriticalPowerSP);
		// PlayerPrefs.Save writes to disk right away instead of waiting for the application to
		// quit.
		PlayerPrefs.Save();
	}
	
	public void Load () 
	{
		// GetInt without a default returns 0 when the key has never been saved.
		HealthSP = PlayerPrefs.GetInt("HealthSP");
		ManaSP = PlayerPrefs.GetInt("ManaSP");
		AttackSP = PlayerPrefs.GetInt("AttackSP");
		DefenceSP = PlayerPrefs.GetInt("DefenceSP");
		CastSpeedSP = PlayerPrefs.GetInt("CastSpeedSP");
		CriticalRateSP = PlayerPrefs.GetInt("CriticalRateSP");
		CriticalPowerSP = PlayerPrefs.GetInt("CriticalPowerSP");
	}
}
