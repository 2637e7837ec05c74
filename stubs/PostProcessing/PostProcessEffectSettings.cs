// Stand-in for post-processing v2's PostProcessEffectSettings, PostProcessAttribute and PostProcessEvent (UnityEngine.Rendering.PostProcessing): plain declarations.
using System;
using UnityEngine;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings : ScriptableObject
    {
    }

    /// <summary>
    /// Only AfterStack here; the library also defines BeforeTransparent and BeforeStack.
    /// </summary>
    public enum PostProcessEvent
    {
        AfterStack
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        public readonly Type renderer;
        public readonly PostProcessEvent eventType;
        public readonly string menuItem;
        public readonly bool allowInSceneView;

        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
        {
            this.renderer = renderer;
            this.eventType = eventType;
            this.menuItem = menuItem;
            this.allowInSceneView = allowInSceneView;
        }
    }
}
