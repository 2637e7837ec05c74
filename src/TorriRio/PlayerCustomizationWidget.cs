/*
 * Character customization window that builds its controls once in Init and drives a skinned model
 * from them. Set copies a SharedData record into the controls and the model, Get rebuilds one from
 * them, and Update reapplies scale, colours, shirt cutoff and blend shape weights every frame.
 * Hair, logo, pants and facial hair choices are kept in no field: the click handlers write them
 * straight into active flags and material textures, and Get reads them back from there. For that
 * to work, each list must keep the order of the buttons Init made from it.
 */
using System.Collections.Generic;
using TorriRio.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TorriRio
{
    [RequireComponent(typeof(RectTransform))]
    public class PlayerCustomizationWidget : SUIWindowBase
    {
        /// <summary>
        /// One option of a texture picker. A null icon is a valid choice that clears the texture,
        /// and label becomes the button text.
        /// </summary>
        [System.Serializable]
        public class IconElement
        {
            public Sprite icon;
            public string label = "";
        }

        /// <summary>
        /// Button k of a picker selects entry k, and a null entry is the none choice.
        /// </summary>
        [SerializeField]
        private List<GameObject> hairStyles = new List<GameObject>();
        [SerializeField]
        private List<IconElement> shirtLogos = new List<IconElement>();
        [SerializeField]
        private List<IconElement> pantsPatterns = new List<IconElement>();
        [SerializeField]
        private List<GameObject> facialHairStyles = new List<GameObject>();

        // Used to track UI components.
        Slider sliderMF;
        /// <summary>
        /// Set, Get and Update read these controls directly, and Init assigns every one of them, so
        /// Init must have run before any of the three.
        /// </summary>
        Slider sliderSkinnyBaseChubbyFat;
        Slider sliderYoungOld;
        Slider sliderMuscular;
        Slider sliderScenePoints;
        Slider sliderShirt;
        LineEdit displayName;
        ColorPicker shirtColor;
        ColorPicker hairColor;

        // Incoming resources.
        [SerializeField] private Sprite              resetImage = null;
        /// <summary>
        /// Shows the chosen name, or the scene ID while the name is empty.
        /// </summary>
        [SerializeField] private TextMeshPro         playerLabel = null;
        [SerializeField] private Transform           rootScaler = null;
        [SerializeField] private SkinnedMeshRenderer blendShapedMesh = null;
        /// <summary>
        /// Indices into blendShapedMesh.materials used by the material properties below; an index
        /// beyond the material count throws on access.
        /// </summary>
        [SerializeField] private int                 skinMaterialIndex = 0;
        [SerializeField] private int                 shirtMaterialIndex = 1;
        [SerializeField] private int                 pantsMaterialIndex = 2;
        /// <summary>
        /// Every material on every one of these renderers receives the hair colour in Update.
        /// </summary>
        [SerializeField] private MeshRenderer[]      hairRenderers = new MeshRenderer[0];

        public void Set(SharedData deserializedData, string sceneIDName)
        {
            // displayName is only assigned in Init, so null means the controls have not been built
            // yet; Cook is called before any of them is written.
            if (displayName == null)
            {
                Cook();
            }

            playerLabel.text = deserializedData.displayName;
            displayName.previewText = sceneIDName;
            // A name equal to the scene ID is stored as empty text, so the field shows the scene
            // ID as its preview. Get turns empty text back into the preview, so the pair
            // round-trips.
            displayName.text = deserializedData.displayName == displayName.previewText ? "" : deserializedData.displayName;

            sliderMF.SetValue(deserializedData.bodyType);
            sliderSkinnyBaseChubbyFat.SetValue(deserializedData.foodLover);
            sliderYoungOld.SetValue(deserializedData.experience);
            sliderMuscular.SetValue(deserializedData.unicorn);
            sliderScenePoints.SetValue(deserializedData.scenePoints);
            sliderShirt.SetValue(deserializedData.shirtLength);
            shirtColor.R.SetValue(deserializedData.shirtColor.r);
            shirtColor.G.SetValue(deserializedData.shirtColor.g);
            shirtColor.B.SetValue(deserializedData.shirtColor.b);
            hairColor.R.SetValue(deserializedData.hairColor.r);
            hairColor.G.SetValue(deserializedData.hairColor.g);
            hairColor.B.SetValue(deserializedData.hairColor.b);

            for (int i = 0; i < hairStyles.Count; ++i)
            {
                // Only the entry whose index equals hairStyle stays active. Null slots are
                // skipped, and an out-of-range index deactivates every style.
                if (hairStyles[i] != null)
                    hairStyles[i].SetActive(i == deserializedData.hairStyle);
            }

            // shirtLogo and partyPants index the lists directly, so a value outside the list
            // throws; a null icon clears the texture instead.
            if (shirtLogos[deserializedData.shirtLogo].icon == null)
            {
                shirtMaterial.SetTexture("_DetailAlbedoMap", null);
            }
            else
            {
                shirtMaterial.SetTexture("_DetailAlbedoMap", shirtLogos[deserializedData.shirtLogo].icon.texture);
            }

            if (pantsPatterns[deserializedData.partyPants].icon == null)
            {
                pantsMaterial.mainTexture = null;
            }
            else
            {
                pantsMaterial.mainTexture = pantsPatterns[deserializedData.partyPants].icon.texture;
            }

            for (int i = 0; i < facialHairStyles.Count; ++i)
            {
                if (facialHairStyles[i] != null)
                    facialHairStyles[i].SetActive(i == deserializedData.facialHair);
            }

            // Force some deeper update to won't need to wait.
            if (!gameObject.activeInHierarchy)
                Update();
        }

        public SharedData Get()
        {
            // Reads the current state back, with the name following the same empty-means-preview
            // rule as Set.
            SharedData serializedData = new SharedData(displayName.previewText, null);
            serializedData.displayName = displayName.text == "" ? displayName.previewText : displayName.text;
            serializedData.bodyType = sliderMF.Value();
            serializedData.foodLover = sliderSkinnyBaseChubbyFat.Value();
            serializedData.experience = sliderYoungOld.Value();
            serializedData.unicorn = sliderMuscular.Value();
            serializedData.scenePoints = sliderScenePoints.Value();
            serializedData.shirtLength = sliderShirt.Value();
            serializedData.shirtColor = new Color(shirtColor.R.Value(), shirtColor.G.Value(), shirtColor.B.Value());
            serializedData.hairColor = new Color(hairColor.R.Value(), hairColor.G.Value(), hairColor.B.Value());

            // Starts at the first null slot, or -1 if there is none, and is overwritten by the
            // last active style, so a model with no active style reports none.
            serializedData.hairStyle = hairStyles.IndexOf(null);
            for (int i = 0; i < hairStyles.Count; ++i)
            {
                if (hairStyles[i] != null && hairStyles[i].activeSelf)
                    serializedData.hairStyle = i;
            }

            // The logo is recovered by comparing the shirt material's current texture with each
            // icon's texture. A null icon matches a cleared texture, the last match wins, and with
            // no match the field keeps the value it had after construction.
            Texture shirtTexture = shirtMaterial.GetTexture("_DetailAlbedoMap");
            for (int i = 0; i < shirtLogos.Count; ++i)
            {
                if (shirtLogos[i].icon == null && shirtTexture == null)
                    serializedData.shirtLogo = i;
                else if (shirtLogos[i].icon != null && shirtLogos[i].icon.texture == shirtTexture)
                    serializedData.shirtLogo = i;
            }

            // Same matching as the shirt, against the pants material's main texture.
            Texture pantsTexture = pantsMaterial.mainTexture;
            for (int i = 0; i < pantsPatterns.Count; ++i)
            {
                if (pantsPatterns[i].icon == null && pantsTexture == null)
                    serializedData.partyPants = i;
                else if (pantsPatterns[i].icon != null && pantsPatterns[i].icon.texture == pantsTexture)
                    serializedData.partyPants = i;
            }

            // Same fallback as hair style: the first null slot, or -1, unless an active entry is
            // found.
            serializedData.facialHair = facialHairStyles.IndexOf(null);
            for (int i = 0; i < facialHairStyles.Count; ++i)
            {
                if (facialHairStyles[i] != null && facialHairStyles[i].activeSelf)
                    serializedData.facialHair = i;
            }

            return serializedData;
        }

        /// <summary>
        /// Adds an empty px-by-px child, which inside a box layout works as a fixed gap.
        /// </summary>
        private static void PxSpacer(Widget w, int px)
        {
            Widget spacer = new Widget();
            spacer.size.x = px;
            spacer.size.y = px;
            w.AddChild(spacer);
        }

        /// <summary>
        /// Builds a labelled, horizontally scrolling row of 106-pixel icon buttons: a 48-pixel
        /// header, an 8-pixel gap, then a 400 by 126 scroll area below it.
        /// </summary>
        void IconPicker(Widget parent, Vector2 topLeft, string label, List<IconElement> elements, ClickEvent callback)
        {
            var header = parent.AddChild2(new Label(label));
            header.SetGeometry(new Rect(topLeft.x, topLeft.y, 400, 48));
            topLeft.y += 48 + 8;

            var scrollArea = parent.AddChild2(new ScrollArea());
            scrollArea.SetGeometry(new Rect(topLeft.x, topLeft.y, 400, 114 + 12));
            scrollArea.enableVerticalScroll = false;
            var viewport = scrollArea.Viewport();
            var hLayout = viewport.AddChild2(new Widget());
            hLayout.SetLayout(new HBoxLayout());
            hLayout.size.y = 100;

            foreach (var element in elements)
            {
                var button = hLayout.AddChild2(new Button(element.label));
                button.size = new Vector2(106, 106);
                button.SetImage(element.icon);
                button.SetTextMargins(new Vector4(0, 76, 0, 0));
                button.SetImageMargins(new Vector4(12, 0, 12, 24));

                // The spacer after every button puts button k at sibling index 2k, which the
                // handlers turn back into k with (index + 1) / 2. For example, the third button
                // sits at index 4, and 5 / 2 = 2.
                PxSpacer(hLayout, 10);

                // All buttons share one callback, and the handler tells them apart only by sibling
                // index.
                button.clicked += callback;
            }
        }

        /// <summary>
        /// Same row for GameObject lists, with buttons carrying the object's name, or none for a
        /// null slot, and no image.
        /// </summary>
        void IconPicker(Widget parent, Vector2 topLeft, string label, List<GameObject> elements, ClickEvent callback)
        {
            var header = parent.AddChild2(new Label(label));
            header.SetGeometry(new Rect(topLeft.x, topLeft.y, 400, 48));
            topLeft.y += 48 + 8;

            var scrollArea = parent.AddChild2(new ScrollArea());
            scrollArea.SetGeometry(new Rect(topLeft.x, topLeft.y, 400, 114 + 12));
            scrollArea.enableVerticalScroll = false;
            var viewport = scrollArea.Viewport();
            var hLayout = viewport.AddChild2(new Widget());
            hLayout.SetLayout(new HBoxLayout());
            hLayout.size.y = 100;

            foreach (var element in elements)
            {
                var button = hLayout.AddChild2(new Button(element == null ? "none" : element.name));
                button.size = new Vector2(106, 106);
                button.SetTextMargins(new Vector4(0, 76, 0, 0));
                button.SetImageMargins(new Vector4(12, 0, 12, 24));

                PxSpacer(hLayout, 10);

                button.clicked += callback;
            }
        }


        void ClearDisplayName(PointerEventData data)
        {
            // Empties the field, so Get falls back to the preview text, which is the scene ID once
            // Set has run.
            displayName.text = "";
        }

        void OnPlayerNameChanged(LineEdit sender, string text)
        {
            // Mirrors the field on the 3D label, showing the preview text while the field is
            // empty.
            playerLabel.text = text == "" ? sender.previewText : text;
        }

        /// <summary>
        /// Builds the whole widget tree once, in fixed pixel coordinates: a 300-wide vertical
        /// column of name field and sliders at (1396, 124), a reset button left of it, two colour
        /// pickers below it, and four icon pickers stacked 200 pixels apart at x = 870. The values
        /// set here are the starting look before any Set call.
        /// </summary>
        protected override Widget Init()
        {
            Widget root = new Widget();
            Widget userControls = root.AddChild2(new Widget());
            userControls.SetGeometry(new Rect(1396, 124, 300, 680));
            userControls.SetLayout(new VBoxLayout());

            Button reset = root.AddChild2(new Button(""));
            // Copies the column's rectangle, shrinks it to 48 by 48 and moves it 48 pixels left,
            // so the reset button sits just left of the name field.
            Rect geo = userControls.Geometry();
            geo.size = new Vector2(48, 48);
            geo.x -= 48;
            reset.SetGeometry(geo);
            reset.SetImageMargins(new Vector4(0, 8, 16, 8));
            reset.SetBackground(Color.clear);
            reset.size.x = 48;
            reset.SetImage(resetImage);
            reset.clicked += ClearDisplayName;
            displayName = userControls.AddChild2(new LineEdit("Who dis...?", ""));
            displayName.size = new Vector2(300, 48);
            displayName.valueChanged += OnPlayerNameChanged;
            PxSpacer(userControls, 40);
            userControls.AddChild2(new Label("Body shape")).size = new Vector2(300, 48);
            PxSpacer(userControls, 10);
            sliderMF = userControls.AddChild2(new Slider("BodyType"));
            sliderMF.size = new Vector2(300, 48);
            sliderMF.SetValue(0.5f);
            PxSpacer(userControls, 10);
            sliderSkinnyBaseChubbyFat = userControls.AddChild2(new Slider("FoodLover"));
            sliderSkinnyBaseChubbyFat.size = new Vector2(300, 48);
            sliderSkinnyBaseChubbyFat.SetValue(0.45f);
            PxSpacer(userControls, 10);
            sliderYoungOld = userControls.AddChild2(new Slider("Experience"));
            sliderYoungOld.size = new Vector2(300, 48);
            sliderYoungOld.SetValue(0.6f);
            PxSpacer(userControls, 10);
            sliderMuscular = userControls.AddChild2(new Slider("Unicorn"));
            sliderMuscular.size = new Vector2(300, 48);
            sliderMuscular.SetValue(0.25f);
            PxSpacer(userControls, 10);
            sliderScenePoints = userControls.AddChild2(new Slider("Scene points"));
            sliderScenePoints.size = new Vector2(300, 48);
            sliderScenePoints.SetValue(0.5f);
            PxSpacer(userControls, 10);
            userControls.AddChild2(new Label("Clothes")).size = new Vector2(300, 48);
            sliderShirt = userControls.AddChild2(new Slider("Shirt length"));
            sliderShirt.size = new Vector2(300, 48);
            sliderShirt.SetValue(0.25f);
            // The shirt slider reaches 1.2, and Update writes its value straight to the shirt
            // material's _Cutoff.
            sliderShirt.SetMax(1.2f);
            // The colour pickers are children of root, not of the column, so they keep these
            // absolute positions instead of joining the vertical layout.
            shirtColor = root.AddChild2(new ColorPicker("Shirt color"));
            geo = shirtColor.Geometry();
            geo.position = new Vector2(1320, 702);
            shirtColor.SetGeometry(geo);
            hairColor = root.AddChild2(new ColorPicker("Hair color"));
            geo = hairColor.Geometry();
            geo.position = new Vector2(1532, 702);
            hairColor.SetGeometry(geo);
            // Hair starts at (0.3, 0.2, 0.1), while the shirt keeps the picker default of 0.5 on
            // each channel.
            hairColor.R.SetValue(0.3f);
            hairColor.G.SetValue(0.2f);
            hairColor.B.SetValue(0.1f);

            // Each list's order fixes its button order, which the click handlers depend on.
            IconPicker(root, new Vector2(870, 124), "Hair style", hairStyles, OnSetHairStyle);
            IconPicker(root, new Vector2(870, 324), "Shirt logos", shirtLogos, OnSetShirtTexture);
            IconPicker(root, new Vector2(870, 524), "Party pants", pantsPatterns, OnSetPantsTexture);
            IconPicker(root, new Vector2(870, 724), "Facial hair", facialHairStyles, OnSetFacialHairStyle);

            return root;
        }

        /// <summary>
        /// Each access indexes blendShapedMesh.materials afresh, so reads and writes reach the
        /// material at that slot on the mesh.
        /// </summary>
        Material pantsMaterial { get { return blendShapedMesh.materials[pantsMaterialIndex]; } }
        Material skinMaterial { get { return blendShapedMesh.materials[skinMaterialIndex]; } }
        Material shirtMaterial { get { return blendShapedMesh.materials[shirtMaterialIndex]; } }
        /// <summary>
        /// Lazily yields every material of every hair renderer; with an empty array it yields
        /// nothing, and Update colours nothing.
        /// </summary>
        IEnumerable<Material> hairMaterials
        {
            get
            {
                foreach (Renderer r in hairRenderers)
                {
                    foreach(Material m in r.materials)
                    {
                        yield return m;
                    }
                }
            }
        }

        void OnSetHairStyle(PointerEventData button)
        {
            // Maps the clicked button back to its list index; sibling index 4 gives (4 + 1) / 2 =
            // 2, and only that style is activated.
            int couldBeIdx = (button.selectedObject.transform.GetSiblingIndex() + 1) / 2;

            for (int i = 0; i < hairStyles.Count; ++i)
            {
                if (hairStyles[i] != null)
                    hairStyles[i].SetActive(i == couldBeIdx);
            }
        }

        void OnSetShirtTexture(PointerEventData button)
        {
            int couldBeIdx = (button.selectedObject.transform.GetSiblingIndex() + 1) / 2;

            // A null icon clears the logo; otherwise the icon's sprite texture becomes the shirt's
            // detail albedo map, which Get later compares against.
            if (shirtLogos[couldBeIdx].icon == null)
            {
                shirtMaterial.SetTexture("_DetailAlbedoMap", null);
                return;
            }

            shirtMaterial.SetTexture("_DetailAlbedoMap", shirtLogos[couldBeIdx].icon.texture);
        }

        void OnSetPantsTexture(PointerEventData button)
        {
            int couldBeIdx = (button.selectedObject.transform.GetSiblingIndex() + 1) / 2;

            // Same handling for pants, via the main texture.
            if (pantsPatterns[couldBeIdx].icon == null)
            {
                pantsMaterial.mainTexture = null;
                return;
            }

            pantsMaterial.mainTexture = pantsPatterns[couldBeIdx].icon.texture;
        }

        void OnSetFacialHairStyle(PointerEventData button)
        {
            // Same index mapping and single-active rule as hair style.
            int couldBeIdx = (button.selectedObject.transform.GetSiblingIndex() + 1) / 2;

            for (int i = 0; i < facialHairStyles.Count; ++i)
            {
                if (facialHairStyles[i] != null)
                    facialHairStyles[i].SetActive(i == couldBeIdx);
            }
        }

        protected override void Update()
        {
            // Runs every frame, and once from Set while the object is inactive, so the model
            // follows the current control values.
            base.Update();
            // Scene points scale the whole model from 0.85 to 1.05; a value of 0.5 gives 0.95.
            rootScaler.localScale = Vector3.one * Mathf.Lerp(0.85f, 1.05f, sliderScenePoints.Value());
            shirtMaterial.color = shirtColor.Color();
            shirtMaterial.SetFloat("_Cutoff", sliderShirt.Value());
            foreach (Material mat in hairMaterials)
            {
                // Hair colour is brightened by half, so red 0.3 becomes 0.45.
                mat.color = hairColor.Color() * 1.5f;
            }

            float maleFemale      = sliderMF.Value();
            float skinnyBaseFat = sliderSkinnyBaseChubbyFat.Value() * 3;
            float young         = sliderYoungOld.Value();
            float muscle        = sliderMuscular.Value();

            // Squaring biases the blend. A slider value of 0.5 gives 0.25 to maleFemale and 0.75
            // to femaleW.
            maleFemale *= maleFemale;

            float femaleW = 1 - maleFemale;

            // The FBX has an odd blend shape set up, because I tried to
            // reduce usage of blend shapes to keep the engine fast this is needed.
            float fema_skinny     = Mathf.Clamp01(1 - skinnyBaseFat);
            // skinnyBaseFat spans 0 to 3, and each of the four weights is a tent peaking at 0, 1,
            // 2 and 3, so neighbours sum to 1. For example, slider 0.45 gives 1.35: base 0.65, fat
            // 0.35, and the other two 0.
            float fema_base       = Mathf.Clamp01(1 - Mathf.Abs(skinnyBaseFat - 1));
            float fema_fat        = Mathf.Clamp01(1 - Mathf.Abs(skinnyBaseFat - 2));
            float fema_chubby     = Mathf.Clamp01(1 - Mathf.Abs(skinnyBaseFat - 3));
            // Young fades from 1 to 0 over the first half of the slider and old rises from 0 to 1
            // over the second half, so at 0.6 young is 0 and old is 0.2.
            float fema_young      = Mathf.Clamp01(1 - young * 2);
            float fema_old        = Mathf.Clamp01(young * 2 - 1);
            // Muscle takes a share of the base shape only. Muscle 0.25 with base 0.65 gives muscle
            // 0.1625 and base 0.65 × 0.8375 ≈ 0.544.
            float fema_muscle     = muscle * fema_base;
            fema_base *= 1 - fema_muscle;

            // SetBlendShapeWeight works in percent, hence the scale to 0–100.
            maleFemale *= 100;
            femaleW *= 100;

            // These shape indices must match the mesh's blend shape order. Each group weight
            // multiplies the same seven components.
            blendShapedMesh.SetBlendShapeWeight(5,     femaleW * fema_skinny);
            blendShapedMesh.SetBlendShapeWeight(13, femaleW * fema_base);
            blendShapedMesh.SetBlendShapeWeight(1,  femaleW * fema_fat);
            blendShapedMesh.SetBlendShapeWeight(2,  femaleW * fema_chubby);
            blendShapedMesh.SetBlendShapeWeight(0,     femaleW * fema_young);
            blendShapedMesh.SetBlendShapeWeight(4,   femaleW * fema_old);
            blendShapedMesh.SetBlendShapeWeight(3, femaleW * fema_muscle);
            blendShapedMesh.SetBlendShapeWeight(11,   maleFemale * fema_skinny);
            blendShapedMesh.SetBlendShapeWeight(12,   maleFemale * fema_base);
            blendShapedMesh.SetBlendShapeWeight(9,   maleFemale * fema_fat);
            blendShapedMesh.SetBlendShapeWeight(7,   maleFemale * fema_chubby);
            blendShapedMesh.SetBlendShapeWeight(6,     maleFemale * fema_young);
            blendShapedMesh.SetBlendShapeWeight(10,   maleFemale * fema_old);
            blendShapedMesh.SetBlendShapeWeight(8, maleFemale * fema_muscle);
        }

        /// <summary>
        /// Three vertical sliders in a row under a label. Three widths of 48 plus two 10-pixel gaps
        /// give the 164 width, and 48 + 10 + 200 gives the 258 height.
        /// </summary>
        private class ColorPicker : Widget
        {
            public Slider R;
            public Slider G;
            public Slider B;

            public ColorPicker(string label)
            {
                size = new Vector2(164, 158 + 100);

                SetLayout(new VBoxLayout());
                var header = AddChild2(new Label(label));
                header.size = new Vector2(164, 48);

                PxSpacer(this, 10);

                var individuals = AddChild2(new Widget());
                individuals.size = new Vector2(164, 200);
                individuals.SetLayout(new HBoxLayout());
                R = individuals.AddChild2(new Slider("R"));
                R.size = new Vector2(48, 200);
                R.SetFillColor(new Color(0.78431374f, 0.19607843f, 0.39215687f));
                R.SetDirection(UnityEngine.UI.Slider.Direction.BottomToTop);
                R.SetValue(0.5f);

                PxSpacer(individuals, 10);

                G = individuals.AddChild2(new Slider("G"));
                G.size = new Vector2(48, 200);
                G.SetFillColor(new Color(0.19607843f, 0.78431374f, 0.39215687f));
                G.SetDirection(UnityEngine.UI.Slider.Direction.BottomToTop);
                G.SetValue(0.5f);

                PxSpacer(individuals, 10);

                B = individuals.AddChild2(new Slider("B"));
                B.size = new Vector2(48, 200);
                B.SetFillColor(new Color(0.19607843f, 0.39215687f, 0.78431374f));
                B.SetDirection(UnityEngine.UI.Slider.Direction.BottomToTop);
                B.SetValue(0.5f);
            }

            /// <summary>
            /// Alpha is 1, from the three-argument constructor.
            /// </summary>
            public Color Color()
            {
                return new Color(R.Value(), G.Value(), B.Value());
            }
        }
    }
}
