/*
 * Rotates this transform along a keyframed sun path from the current UTC clock plus a fixed hour
 * offset, then derives sun and moon intensity from the resulting forward direction. Those
 * intensities drive ambient light, fog density and fog colour, each ambient modifier scales and
 * tints the result, and reflection intensity copies the final ambient value. It also runs in the
 * editor.
 */
using UnityEngine;
using System;

namespace TorriRio {
[ExecuteInEditMode]
public class DayNightCycle : MonoBehaviour {
	[SerializeField] private float editorTimeOfDay = 12f;
	[SerializeField] private Light sun;
	[SerializeField] private Light moon;
	[SerializeField] private float dayAmbientIntensity = 1f;
	[SerializeField] private float nightAmbientIntensity = 0.01f;
	[SerializeField] private IAmbientModifier[] ambientModifiers = new IAmbientModifier[0];
	[SerializeField] private float dayFogDensity = 0f;
	[SerializeField] private float nightFogDensity;
	[SerializeField] private Color dayFogColor = Color.clear;
	[SerializeField] private Color nightFogColor = Color.clear;

	[Header("Location settings")]
	[SerializeField] private bool localTime = true;

	[SerializeField] private int year = 2020;
	[SerializeField] private int month = 5;
	[SerializeField] private int day = 21;

	[SerializeField] private Location location = Location.Outline;
	[SerializeField] private double lat = 52.82213;
	[SerializeField] private double lon = 6.05332;

	[Header("Info from SunCalc")]
	[SerializeField] private float timeZoneHoursOffset = 2;

	[SerializeField] private SunPosition[]	sunPath;

	[HideInInspector]
	public float timeOfDay;

	private SunPosition Night() {
		return new SunPosition (0f, -90f, 0f);
	}


	void Start() {
		for (int i = 0; i < sunPath.Length; i++) {
			// Cook is called once on each entry before Update reads the path.
			sunPath [i].Cook ();
		}
		
		// Overwrites the serialized date with the local date, and the location switch below
		// overwrites lat and lon for the named presets.
		if (localTime) {
			Debug.Log("Using Local Data");
			year = DateTime.Now.Year;
			month = DateTime.Now.Month;
			day = DateTime.Now.Day;
		}
		
		switch(location) {
		case Location.Revision:
			lat = 49.234779;
			lon = 6.9944;
			break;
		case Location.Outline:
			lat = 52.82531;
			lon = 6.06106;
			break;
		case Location.Nova:
			lat = 50.62923;
			lon = -3.32525;
			break;
		}
	}


	void Update () {
		if (sunPath == null) return;

		DateTime utc = DateTime.UtcNow;
		// Hours since UTC midnight plus the offset, e.g. 22:30 UTC with offset 2 gives 24.5 before
		// TruncMod with 24 is applied.
		timeOfDay = (float)(utc.Hour + utc.Minute / 60.0 + utc.Second / 3600.0 + utc.Millisecond / 3600000.0) + timeZoneHoursOffset;
		timeOfDay = TTMath.TruncMod (timeOfDay, 24);
		
		// Keeps the inspector field showing the computed time.
		editorTimeOfDay = timeOfDay;

		SunPosition start = Night ();
		SunPosition end = Night ();
		// sunPath must be sorted by fractionalHours: the loop stops at the first key later than
		// now and blends from the previous key, or from Night before the first key. With keys at 6
		// and 18 and time 12, the blend is (12−6)/(18−6) = 0.5.
		for (int i = 0; i <= sunPath.Length; i++) {
			bool isLastPosition = i == sunPath.Length;
			if (!isLastPosition && sunPath [i].fractionalHours <= timeOfDay) continue;

			if (i > 0) start = sunPath [i - 1];
			float lSlerpAmount;
			if (!isLastPosition){
				end = sunPath [i];
				lSlerpAmount = Mathf.Clamp01((timeOfDay - start.fractionalHours) / (end.fractionalHours - start.fractionalHours));
			}
			else {
				lSlerpAmount = Mathf.Clamp01((timeOfDay - start.fractionalHours) / (24f - start.fractionalHours));
			}

			transform.localRotation = Quaternion.Slerp(start.rotation, end.rotation, lSlerpAmount);
			break;
		}
		
		if (sun != null) {
			// The sun brightens as forward points down: forward.y −0.1 gives 0.8, and −0.15 or
			// lower gives full intensity; lights at zero intensity are disabled.
			sun.intensity = Mathf.Clamp01((-transform.forward.y + 0.1f) * 4);
			sun.enabled = sun.intensity != 0;
		}
		if (moon != null) {
			// The moon rises only when forward points up, reaching full at forward.y 0.1.
			moon.intensity = Mathf.Clamp01((transform.forward.y) * 10);
			moon.enabled = moon.intensity != 0;
		}
		RenderSettings.ambientIntensity = Mathf.Lerp(nightAmbientIntensity, dayAmbientIntensity, sun != null ? sun.intensity : 0f);
		RenderSettings.fogDensity = Mathf.Lerp(dayFogDensity, nightFogDensity, moon != null ? moon.intensity : 0f);
		RenderSettings.fogColor = Color.Lerp(dayFogColor, nightFogColor, moon != null ? moon.intensity : 0f);
		foreach(IAmbientModifier modifier in ambientModifiers) {
			RenderSettings.ambientIntensity *= modifier.AmbientIntensity();
			Color tint;
			float density;
			modifier.FogOverride (out tint, out density);
			// The tint alpha sets how strongly a modifier overrides fog, so alpha 0 leaves fog
			// unchanged.
			RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, tint, tint.a);
			RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, density, tint.a);
		}
		RenderSettings.reflectionIntensity = RenderSettings.ambientIntensity;
	}
}
}
