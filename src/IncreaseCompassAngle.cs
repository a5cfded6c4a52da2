/*
 * A Harmony prefix replaces the game's compass-window marker update with its own version, in which
 * the horizontal field of view is set by MaxCompassAngle. For each nav object it filters by
 * validity, compass visibility and distance range, then fills the next free waypoint sprite with a
 * hot-zone, vertical or normal icon. The caller's waypointSpriteIndex is shared across the loop
 * and advanced only when a sprite is actually used.
 */
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;

[HarmonyPatch]
public class IncreaseCompassAngle{

	// Patch start

	public static float ScaleMod1 = 0.5f; // Adjusts compass distance

	public static float ScaleMod2 = 1; // unused

	/// <summary>
	/// This starting value is overwritten on every call to updateNavObjects, before any marker is
	/// placed.
	/// </summary>
	public static float ScaleMod3 = 2.5f; // Adjusts compass distance

	public static float MaxCompassAngle = 90f; // Adjusts field of view

	[HarmonyPatch(typeof(XUiC_CompassWindow), "updateNavObjects")]
	[HarmonyPrefix]
	public static bool updateNavObjects(EntityPlayerLocal localPlayer, ref int waypointSpriteIndex, XUiC_CompassWindow __instance)
	{
		// halfWidth is the distance in pixels from the compass centre to either edge, since
		// ScaleMod1 is 0.5.
		float halfWidth = __instance.ViewComponent.Size.x * ScaleMod1;
		// Pixels per degree, so an angle of MaxCompassAngle lands exactly on the edge. For
		// example, a width of 500 gives halfWidth 250 and a ScaleMod3 of about 2.78, so a marker
		// at 45 degrees sits at x 125.
		ScaleMod3 = halfWidth / MaxCompassAngle;
		Transform transform = localPlayer.playerCamera.transform;
		// When the player is mounted, distances are measured from the mounted entity instead.
		Entity entity = (localPlayer.AttachedToEntity != null) ? localPlayer.AttachedToEntity : localPlayer;
		Vector2 entityPosition = new Vector2(entity.GetPosition().x, entity.GetPosition().z);
		// Bearings are measured in the horizontal XZ plane only, so camera pitch does not shift
		// markers.
		Vector2 facing = new Vector2(transform.forward.x, transform.forward.z).normalized;
		List<NavObject> navObjectList = NavObjectManager.Instance.NavObjectList;
		for (int i = 0; i < navObjectList.Count; i++)
		{
			NavObject navObject = navObjectList[i];
			if (navObject.IsValid() && navObject.HasRequirements)
			{
				// Stops once every sprite is in use, so any remaining nav objects are not drawn
				// this frame.
				if (waypointSpriteIndex >= __instance.waypointSpriteList.Count)
				{
					break;
				}
				if (navObject.NavObjectClass.IsOnCompass(navObject.IsActive) && !navObject.hiddenOnCompass)
				{
					NavObjectCompassSettings currentCompassSettings = navObject.CurrentCompassSettings;
					Vector2 toMarker = new Vector2(navObject.GetPosition().x + Origin.position.x, navObject.GetPosition().z + Origin.position.z) - entityPosition;
					float magnitude = toMarker.magnitude;
					bool drawIcon = true;
					string spriteName = navObject.GetSpriteName(currentCompassSettings);
					float maxDistance = navObject.GetMaxDistance(currentCompassSettings, localPlayer);
					// A max distance of -1 means no upper limit.
					if (maxDistance == -1f || magnitude <= maxDistance)
					{
						// A MinDistance of zero or less disables the lower limit.
						if (currentCompassSettings.MinDistance <= 0f || magnitude >= currentCompassSettings.MinDistance)
						{
							__instance.waypointSpriteList[waypointSpriteIndex].depth = 12 + currentCompassSettings.DepthOffset;
							if (currentCompassSettings.HotZone != null)
							{
								float hotZoneDistance = 1f;
								if (currentCompassSettings.HotZone.HotZoneType == NavObjectCompassSettings.HotZoneSettings.HotZoneTypes.EntitySense)
								{
									float extraData = navObject.ExtraData;
									hotZoneDistance = EffectManager.GetValue(PassiveEffects.EntityDetectionRange, null, extraData, localPlayer, null, default(FastTags<TagGroup.Global>), true, true, true, true, true, 1, true, false);
									// The detection range is kept between 0 and the object's
									// ExtraData.
									hotZoneDistance = Mathf.Clamp(hotZoneDistance, 0f, extraData);
								}
								else if (currentCompassSettings.HotZone.HotZoneType == NavObjectCompassSettings.HotZoneSettings.HotZoneTypes.Custom)
								{
									hotZoneDistance = currentCompassSettings.HotZone.CustomDistance;
								}
								if (magnitude < hotZoneDistance)
								{
									// pulse cycles between 0 and 0.25, so the icon size swings
									// between 31 and 37 pixels.
									float pulse = Mathf.PingPong(Time.time, 0.25f);
									float pulseScale = 1.25f + pulse;
									__instance.waypointSpriteList[waypointSpriteIndex].atlas = __instance.xui.GetAtlasByName("UIAtlas", currentCompassSettings.HotZone.SpriteName);
									__instance.waypointSpriteList[waypointSpriteIndex].spriteName = currentCompassSettings.HotZone.SpriteName;
									__instance.waypointSpriteList[waypointSpriteIndex].SetDimensions((int)(25f * pulseScale), (int)(25f * pulseScale));
									__instance.waypointSpriteList[waypointSpriteIndex].transform.localPosition = new Vector3(halfWidth, -24f);
									Color hotZoneColor = currentCompassSettings.HotZone.Color;
									// Multiplying pulse by 4 spans the full lerp range from 0 to
									// 1.
									__instance.waypointSpriteList[waypointSpriteIndex].color = Color.Lerp(hotZoneColor, Color.red, pulse * 4f);
									waypointSpriteIndex++;
									// A hot-zone marker uses up this sprite, so the vertical and
									// normal icons below are skipped.
									drawIcon = false;
								}
							}
							if (drawIcon && currentCompassSettings.ShowVerticalCompassIcons)
							{
								__instance.waypointSpriteList[waypointSpriteIndex].flip = UIBasicSprite.Flip.Nothing;
								// The player's height is shifted by Origin so it can be compared
								// with the nav object's y.
								float playerHeight = localPlayer.GetPosition().y - Origin.position.y;
								if (navObject.GetPosition().y < playerHeight + currentCompassSettings.ShowDownOffset)
								{
									spriteName = currentCompassSettings.DownSpriteName;
								}
								else if (navObject.GetPosition().y > playerHeight + currentCompassSettings.ShowUpOffset)
								{
									spriteName = currentCompassSettings.UpSpriteName;
								}
								__instance.waypointSpriteList[waypointSpriteIndex].depth = 100;
								__instance.waypointSpriteList[waypointSpriteIndex].atlas = __instance.xui.GetAtlasByName("UIAtlas", spriteName);
								__instance.waypointSpriteList[waypointSpriteIndex].spriteName = spriteName;
							}
							if (drawIcon)
							{
								Vector2 normalized = toMarker.normalized;
								// A hidden unclamped icon is made clear without advancing the
								// index, so the next marker reuses that sprite.
								if (!currentCompassSettings.IconClamped && Vector2.Angle(normalized, facing) > MaxCompassAngle)
								{
									__instance.waypointSpriteList[waypointSpriteIndex].color = Color.clear;
								}
								else
								{
									float iconScale = navObject.GetCompassIconScale(magnitude);
									__instance.waypointSpriteList[waypointSpriteIndex].color = (navObject.UseOverrideColor ? navObject.OverrideColor : currentCompassSettings.Color);
									// The pulse applies within 6 units, measured as a full 3D
									// distance.
									if (currentCompassSettings.HasPulse && (navObject.GetPosition() - (entity.GetPosition() - Origin.position)).magnitude <= 6f)
									{
										Color pulseColor = navObject.UseOverrideColor ? navObject.OverrideColor : currentCompassSettings.Color;
										// t runs from 0 to 0.5. The colour reaches full at 0.25,
										// and past that point the icon grows by up to 0.25 in
										// scale.
										float t = Mathf.PingPong(Time.time, 0.5f);
										__instance.waypointSpriteList[waypointSpriteIndex].color = Color.Lerp(Color.grey, pulseColor, t * 4f);
										if (t > 0.25f)
										{
											iconScale += t - 0.25f;
										}
									}
									__instance.waypointSpriteList[waypointSpriteIndex].atlas = __instance.xui.GetAtlasByName("UIAtlas", spriteName);
									__instance.waypointSpriteList[waypointSpriteIndex].spriteName = spriteName;
									__instance.waypointSpriteList[waypointSpriteIndex].SetDimensions((int)(22f * iconScale), (int)(22f * iconScale));
									// Only clamped icons reach the else branch. They are pinned to
									// the nearest edge at plus or minus halfWidth.
									if (Vector2.Angle(normalized, facing) <= MaxCompassAngle)
									{
										// The sign of SignedAngle picks which side of centre the
										// icon is drawn on.
										__instance.waypointSpriteList[waypointSpriteIndex].transform.localPosition = new Vector3((Vector2.SignedAngle(normalized, facing) * ScaleMod3), -16);
									}
									else
									{
										__instance.waypointSpriteList[waypointSpriteIndex].transform.localPosition = new Vector3((Vector2.SignedAngle(normalized, facing) < 0.0 ? -halfWidth : halfWidth), -16);
									}
									if (!navObject.IsActive)
									{
										Color fadeColor = navObject.UseOverrideColor ? navObject.OverrideColor : currentCompassSettings.Color;
										// A MinFadePercent of -1 turns off distance fading.
										// Otherwise iconScale, floored at MinFadePercent, scales
										// every colour channel, alpha included.
										if (currentCompassSettings.MinFadePercent != -1f)
										{
											if (currentCompassSettings.MinFadePercent > iconScale)
											{
												iconScale = currentCompassSettings.MinFadePercent;
											}
											__instance.waypointSpriteList[waypointSpriteIndex].color = fadeColor * iconScale;
										}
										else
										{
											__instance.waypointSpriteList[waypointSpriteIndex].color = fadeColor;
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
		// Returning false makes Harmony skip the game's original method.
		return false;
	}

}
