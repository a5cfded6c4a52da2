using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Harmony patch set that replaces the compass window's marker drawing with a version using a
/// configurable viewing angle.
/// </summary>
[HarmonyPatch]
public class IncreaseCompassAngle{

	// Patch start

	public static float ScaleMod1 = 0.5f; // Adjusts compass distance

	public static float ScaleMod2 = 1; // unused

	public static float ScaleMod3 = 2.5f; // Adjusts compass distance

	/// <summary>
	/// Markers whose direction is more than this many degrees from the camera's facing are hidden
	/// unless their settings clamp them.
	/// </summary>
	public static float MaxCompassAngle = 90f; // Adjusts field of view

	/// <summary>
	/// Prefix that returns false, so the game's own updateNavObjects is skipped and only this
	/// version runs.
	/// </summary>
	[HarmonyPatch(typeof(XUiC_CompassWindow), "updateNavObjects")]
	[HarmonyPrefix]
	public static bool updateNavObjects(EntityPlayerLocal localPlayer, ref int waypointSpriteIndex, XUiC_CompassWindow __instance)
	{
		// Half-width reach in pixels with ScaleMod1 at 0.5. A 600-wide compass gives 300, the
		// offset used for the edge position.
		float num = __instance.ViewComponent.Size.x * ScaleMod1;
		// Pixels per degree. For example, 300 / 90 gives about 3.33, so a marker at 90 degrees
		// lands exactly on the edge.
		ScaleMod3 = num / MaxCompassAngle;
		Transform transform = localPlayer.playerCamera.transform;
		// When mounted, distances are measured from the vehicle rather than from the player.
		Entity entity = (localPlayer.AttachedToEntity != null) ? localPlayer.AttachedToEntity : localPlayer;
		Vector2 b = new Vector2(entity.GetPosition().x, entity.GetPosition().z);
		Vector2 a = new Vector2(transform.forward.x, transform.forward.z).normalized;
		List<NavObject> navObjectList = NavObjectManager.Instance.NavObjectList;
		for (int i = 0; i < navObjectList.Count; i++)
		{
			NavObject navObject = navObjectList[i];
			if (navObject.IsValid() && navObject.HasRequirements)
			{
				// Stops when every pooled sprite is already used. Markers after that point are not
				// drawn this frame.
				if (waypointSpriteIndex >= __instance.waypointSpriteList.Count)
				{
					break;
				}
				if (navObject.NavObjectClass.IsOnCompass(navObject.IsActive) && !navObject.hiddenOnCompass)
				{
					NavObjectCompassSettings currentCompassSettings = navObject.CurrentCompassSettings;
					// Adding Origin.position gives the marker the same coordinate frame as the
					// entity position it is compared with.
					Vector2 b2 = new Vector2(navObject.GetPosition().x + Origin.position.x, navObject.GetPosition().z + Origin.position.z) - b;
					float magnitude = b2.magnitude;
					bool flag = true;
					string text = navObject.GetSpriteName(currentCompassSettings);
					float maxDistance = navObject.GetMaxDistance(currentCompassSettings, localPlayer);
					// A maximum distance of -1 means there is no distance limit.
					if (maxDistance == -1f || magnitude <= maxDistance)
					{
						if (currentCompassSettings.MinDistance <= 0f || magnitude >= currentCompassSettings.MinDistance)
						{
							__instance.waypointSpriteList[waypointSpriteIndex].depth = 12 + currentCompassSettings.DepthOffset;
							if (currentCompassSettings.HotZone != null)
							{
								float num2 = 1f;
								if (currentCompassSettings.HotZone.HotZoneType == NavObjectCompassSettings.HotZoneSettings.HotZoneTypes.EntitySense)
								{
									float extraData = navObject.ExtraData;
									num2 = EffectManager.GetValue(PassiveEffects.EntityDetectionRange, null, extraData, localPlayer, null, default(FastTags<TagGroup.Global>), true, true, true, true, true, 1, true, false);
									// The detection range is capped by the marker's own ExtraData
									// value.
									num2 = Mathf.Clamp(num2, 0f, extraData);
								}
								else if (currentCompassSettings.HotZone.HotZoneType == NavObjectCompassSettings.HotZoneSettings.HotZoneTypes.Custom)
								{
									num2 = currentCompassSettings.HotZone.CustomDistance;
								}
								if (magnitude < num2)
								{
									// This cycles between 0 and 0.25, so the hot-zone icon swells
									// between 1.25x and 1.5x size and turns red as it peaks.
									float num3 = Mathf.PingPong(Time.time, 0.25f);
									float num4 = 1.25f + num3;
									__instance.waypointSpriteList[waypointSpriteIndex].atlas = __instance.xui.GetAtlasByName("UIAtlas", currentCompassSettings.HotZone.SpriteName);
									__instance.waypointSpriteList[waypointSpriteIndex].spriteName = currentCompassSettings.HotZone.SpriteName;
									__instance.waypointSpriteList[waypointSpriteIndex].SetDimensions((int)(25f * num4), (int)(25f * num4));
									__instance.waypointSpriteList[waypointSpriteIndex].transform.localPosition = new Vector3(num, -24f);
									Color a2 = currentCompassSettings.HotZone.Color;
									__instance.waypointSpriteList[waypointSpriteIndex].color = Color.Lerp(a2, Color.red, num3 * 4f);
									waypointSpriteIndex++;
									// A hot-zone marker uses up this sprite, so the vertical and
									// normal icons below are skipped.
									flag = false;
								}
							}
							if (flag && currentCompassSettings.ShowVerticalCompassIcons)
							{
								__instance.waypointSpriteList[waypointSpriteIndex].flip = UIBasicSprite.Flip.Nothing;
								float num5 = localPlayer.GetPosition().y - Origin.position.y;
								if (navObject.GetPosition().y < num5 + currentCompassSettings.ShowDownOffset)
								{
									text = currentCompassSettings.DownSpriteName;
								}
								else if (navObject.GetPosition().y > num5 + currentCompassSettings.ShowUpOffset)
								{
									text = currentCompassSettings.UpSpriteName;
								}
								__instance.waypointSpriteList[waypointSpriteIndex].depth = 100;
								__instance.waypointSpriteList[waypointSpriteIndex].atlas = __instance.xui.GetAtlasByName("UIAtlas", text);
								__instance.waypointSpriteList[waypointSpriteIndex].spriteName = text;
							}
							if (flag)
							{
								Vector2 normalized = b2.normalized;
								// Markers outside the angle keep their sprite slot but become
								// invisible. The sprite index is not advanced, so the next marker
								// reuses that slot.
								if (!currentCompassSettings.IconClamped && Vector2.Angle(normalized, a) > MaxCompassAngle)
								{
									__instance.waypointSpriteList[waypointSpriteIndex].color = Color.clear;
								}
								else
								{
									float num6 = navObject.GetCompassIconScale(magnitude);
									__instance.waypointSpriteList[waypointSpriteIndex].color = (navObject.UseOverrideColor ? navObject.OverrideColor : currentCompassSettings.Color);
									// The pulse also grows the icon by up to 0.25 during the upper
									// half of each cycle.
									if (currentCompassSettings.HasPulse && (navObject.GetPosition() - (entity.GetPosition() - Origin.position)).magnitude <= 6f)
									{
										Color a3 = navObject.UseOverrideColor ? navObject.OverrideColor : currentCompassSettings.Color;
										float t = Mathf.PingPong(Time.time, 0.5f);
										__instance.waypointSpriteList[waypointSpriteIndex].color = Color.Lerp(Color.grey, a3, t * 4f);
										if (t > 0.25f)
										{
											num6 += t - 0.25f;
										}
									}
									__instance.waypointSpriteList[waypointSpriteIndex].atlas = __instance.xui.GetAtlasByName("UIAtlas", text);
									__instance.waypointSpriteList[waypointSpriteIndex].spriteName = text;
									__instance.waypointSpriteList[waypointSpriteIndex].SetDimensions((int)(22f * num6), (int)(22f * num6));
									// Only clamped icons reach the else branch. They are pinned to
									// the nearest edge at plus or minus num.
									if (Vector2.Angle(normalized, a) <= MaxCompassAngle)
									{
										__instance.waypointSpriteList[waypointSpriteIndex].transform.localPosition = new Vector3((Vector2.SignedAngle(normalized, a) * ScaleMod3), -16);
									}
									else
									{
										__instance.waypointSpriteList[waypointSpriteIndex].transform.localPosition = new Vector3((Vector2.SignedAngle(normalized, a) < 0.0 ? -num : num), -16);
									}
									if (!navObject.IsActive)
									{
										Color a4 = navObject.UseOverrideColor ? navObject.OverrideColor : currentCompassSettings.Color;
										if (currentCompassSettings.MinFadePercent != -1f)
										{
											// MinFadePercent sets a lower limit on the fade factor
											// applied to the colour of inactive markers.
											if (currentCompassSettings.MinFadePercent > num6)
											{
												num6 = currentCompassSettings.MinFadePercent;
											}
											__instance.waypointSpriteList[waypointSpriteIndex].color = a4 * num6;
										}
										else
										{
											__instance.waypointSpriteList[waypointSpriteIndex].color = a4;
										}
									}
									waypointSpriteIndex++;
								}
							}
						}
					}
				}
			}
		}	
		// Returning false suppresses the original method. The sprite index is still passed back
		// through the ref parameter.
		return false;
	}

}
