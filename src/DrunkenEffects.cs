using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Registers the effect under the "Postal/DrunkenEffects" menu name, rendered after the
/// post-processing stack.
/// </summary>
[Serializable]
[PostProcess(typeof(DrunkenEffectsRenderer), PostProcessEvent.AfterStack, "Postal/DrunkenEffects", true)]
public sealed class DrunkenEffects : PostProcessEffectSettings
{
}

public sealed class
    DrunkenEffectsRenderer : PostProcessEffectRenderer<
        DrunkenEffects> //make shader paste thingy in the settings of the camera
{
    public override void Render(PostProcessRenderContext context)
    {
        // Looks up the shader by name on every render, so it must be included in the build.
        var sheet =
            context.propertySheets.Get(
                Shader.Find("Postal/DrunkenEffects")); //find shader -> much do -> property sheets -> sheets
        //get value from the local player's PlayerDrinks
        sheet.properties.SetFloat("uDrunkenness", TTStayinAlive.LocalPlayerInstance.GetComponent<TorriRio.PlayerDrinks>().drunkenness);

        // Pass 0 of the shader draws the source into the destination as one fullscreen triangle.
        RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, sheet, 0);
    }
}
