/*
 * Adjusts map interaction with two patches on XUiC_MapArea. A postfix on onMapScrolled overrides
 * the zoom target the original just set, snapping it to 0.7, 1.5, 3 or 6. A transpiler on DragMap
 * replaces one float constant in its code with 0.8.
 */
using System.Collections.Generic;
using System.Reflection.Emit;
using HarmonyLib;
using UnityEngine;

[HarmonyPatch]
public class ResponsiveMap
{

    [HarmonyPostfix]
    [HarmonyPatch(typeof(XUiC_MapArea), "onMapScrolled")] 
    public static void onMapScrolled_Postfix(ref float ___targetZoomScale, float _delta)
    {
        // Adds more zoom snap points to the map view
        if(_delta > 0){ // zooming in
            // Example: a target of 2 after zooming in becomes 1.5, while a target of 6 or more is
            // left as the original set it.
            if(___targetZoomScale < 1.5f){ ___targetZoomScale = 0.7f; }
            else if(___targetZoomScale < 3f){ ___targetZoomScale = 1.5f; }
            else if(___targetZoomScale < 6f){ ___targetZoomScale = 3f; }
        }
        else if(_delta < 0){ // zooming out
            if(___targetZoomScale > 3f){ ___targetZoomScale = 6f; }
            else if(___targetZoomScale > 1.5f){ ___targetZoomScale = 3f; }
            else if(___targetZoomScale > 0.7f){ ___targetZoomScale = 1.5f; }
        }
    }

    [HarmonyPatch(typeof(XUiC_MapArea))]
    [HarmonyPatch("DragMap")]
    [HarmonyTranspiler]
    static IEnumerable<CodeInstruction> fastDrag(IEnumerable<CodeInstruction> instructions) 
    {
        var codes = new List<CodeInstruction>(instructions);
        for (var i = 0; i < codes.Count; i++)
            if (codes[i].opcode == OpCodes.Ldc_R4 && (float) codes[i].operand == 0.47191012f)
            {
                codes[i].operand = 0.8f;
                // Only the first matching constant changes; if none matches, the instructions are
                // returned unchanged.
                break;
            }

        return codes;
    }
}
