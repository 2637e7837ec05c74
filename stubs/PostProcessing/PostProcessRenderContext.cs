// Stand-in for post-processing v2's PostProcessRenderContext, PropertySheet and PropertySheetFactory (UnityEngine.Rendering.PostProcessing): property values held per shader.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PropertySheet
    {
        public MaterialPropertyBlock properties { get; private set; }

        internal PropertySheet()
        {
            properties = new MaterialPropertyBlock();
        }
    }

    public sealed class PropertySheetFactory
    {
        private readonly Dictionary<string, PropertySheet> sheets = new Dictionary<string, PropertySheet>();

        /// <summary>
        /// One sheet per shader name, kept, so what a renderer set can be read back.
        /// </summary>
        public PropertySheet Get(Shader shader)
        {
            if (shader == null)
            {
                throw new ArgumentException("Invalid shader (null)");
            }
            PropertySheet sheet;
            if (!sheets.TryGetValue(shader.name, out sheet))
            {
                sheet = new PropertySheet();
                sheets[shader.name] = sheet;
            }
            return sheet;
        }
    }

    public sealed class PostProcessRenderContext
    {
        public PropertySheetFactory propertySheets { get; private set; }
        public CommandBuffer command { get; set; }
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }

        public PostProcessRenderContext()
        {
            propertySheets = new PropertySheetFactory();
            command = new CommandBuffer();
        }
    }
}
