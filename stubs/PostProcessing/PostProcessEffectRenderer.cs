// Stand-in for post-processing v2's PostProcessEffectRenderer<T> (UnityEngine.Rendering.PostProcessing): the effect's renderer base.
namespace UnityEngine.Rendering.PostProcessing
{
    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings
    {
        public T settings { get; set; }

        public abstract void Render(PostProcessRenderContext context);
    }
}
