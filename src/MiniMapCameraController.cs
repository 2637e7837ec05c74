/*
 * Drives an orthographic minimap camera from pointer events on a UI rect: dragging pans the view
 * and scrolling zooms toward the cursor. Every move ends in ApplyBounds, which shifts the camera
 * so its visible rectangle stays inside cameraBounds. OnDragStart must run before OnMouseDrag,
 * because each drag event offsets from the cursor and viewport it stored. Update pushes the
 * current orthographic size into every icon material each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

 [RequireComponent(typeof(RectTransform))] [RequireComponent(typeof(EventTrigger))]
    public class MiniMapCameraController : MonoBehaviour
    {
        [SerializeField]
        private Rect cameraBounds = new Rect(- 10f, - 10f, 20f, 20f);
        [SerializeField]
        private Transform cameraTransform;
        [SerializeField]
        private Camera camera;
        [SerializeField]
        private float minZoom;
        [SerializeField]
        private float zoomSpeed;
        [SerializeField]
        private float panSpeed;

        [SerializeField]
        private Material[] iconMaterials = new Material[0];

        private void OnEnable()
        {
            FocusOnPlayer();
        }

        private void Update() {
			foreach (Material m in this.iconMaterials) {
				m.SetFloat("_OrthographicSize", camera.orthographicSize);
			}
		}

        /// <summary>
        /// Maps a screen pixel to 0..1 across this rect's world corners (corner 0 bottom-left,
        /// corner 2 top-right), and points outside the rect give values below 0 or above 1; for
        /// example, with the rect spanning x 100 to 300, pixel x 150 gives 0.25.
        /// </summary>
        private Vector2 Unitize(Vector2 screenPixel) {
			RectTransform rectTransform = transform as RectTransform;
			Vector3[] corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			return new Vector2(
				(screenPixel.x - corners[0].x) / (corners[2].x - corners[0].x),
				(screenPixel.y - corners[0].y) / (corners[2].y - corners[0].y)
			);
		}

		/// <summary>
		/// Half-height is orthographicSize and half-width scales it by the target texture's aspect;
		/// for example, size 5 on a 200x100 texture gives a 20x10 rect centred on the camera. This
		/// needs camera.activeTexture to be set.
		/// </summary>
		private Rect VisibleRegion() {
			float v = camera.orthographicSize;
			float h = v * camera.activeTexture.width / camera.activeTexture.height;
			return new Rect(
				cameraTransform.localPosition.x - h,
				cameraTransform.localPosition.y - v,
				h + h,
				v + v
			);
		}

		public void OnDragStart(BaseEventData eventData) {
			PointerEventData ev = eventData as PointerEventData;
			dragStartCursor = Unitize(ev.position);
			dragStartViewport = VisibleRegion();
		}

		/// <summary>
		/// Edges are clamped left and bottom first, then right and top, so when the viewport is
		/// larger than cameraBounds the right and top limits win.
		/// </summary>
		private void ApplyBounds() {
			Rect viewport = VisibleRegion();
			if (viewport.x < cameraBounds.x) {
				viewport.x = cameraBounds.x;
			}
			if (viewport.x + viewport.width > cameraBounds.x + cameraBounds.width) {
				viewport.x = cameraBounds.x + cameraBounds.width - viewport.width;
			}
			if (viewport.y < cameraBounds.y) {
				viewport.y = cameraBounds.y;
			}
			if (viewport.y + viewport.height > cameraBounds.y + cameraBounds.height) {
				viewport.y = cameraBounds.y + cameraBounds.height - viewport.height;
			}
			cameraTransform.localPosition = new Vector3(viewport.x + viewport.width * 0.5f, viewport.y + viewport.height * 0.5f, 0.0f);
		}

		public void OnMouseDrag(BaseEventData eventData) {
			PointerEventData ev = eventData as PointerEventData;
			// The offset is in rect-relative units, so it is scaled to world units by
			// orthographicSize (and also by aspect horizontally) and then by panSpeed; for
			// example, a drag across half the rect's height at size 5 with panSpeed 1 moves the
			// viewport 2.5 units.
			Vector2 offset = Unitize(ev.position) - dragStartCursor;
			offset *= camera.orthographicSize;
			offset.x *= (float) camera.activeTexture.width / (float) camera.activeTexture.height;
			offset *= panSpeed;
			Rect viewport = new Rect(dragStartViewport.x + offset.x, dragStartViewport.y + offset.y, dragStartViewport.width, dragStartViewport.height);
			cameraTransform.localPosition = new Vector3(viewport.x + viewport.width * 0.5f, viewport.y + viewport.height * 0.5f, 0.0f);
			ApplyBounds();
		}

		/// <summary>
		/// Both branches compute size * 1.005^(-zoomDistance); for example, zoomDistance 100
		/// divides the size by about 1.65. The upper clamp divides half the bounds height by an
		/// aspect of at least 1: bounds height 20 at aspect 2 caps size at 5.
		/// </summary>
		public void ZoomStep(float zoomDistance) {
			float oldZoom = camera.orthographicSize;
			if (zoomDistance < 0) {
				oldZoom /= Mathf.Pow(1.005f, zoomDistance); // Works since zoomDistance is negative.
			}
			if (zoomDistance > 0) {
				oldZoom *= Mathf.Pow(1.005f, -zoomDistance);
			}
			camera.orthographicSize = Mathf.Clamp(
				oldZoom,
				minZoom, 
				cameraBounds.height * 0.5f / Mathf.Max(1.0f, (float) camera.activeTexture.width / (float) camera.activeTexture.height)
			);
			ApplyBounds();
		}

		/// <summary>
		/// Written by OnDragStart and read only by OnMouseDrag.
		/// </summary>
		private Vector2 dragStartCursor;
		private Rect dragStartViewport;

		/// <summary>
		/// Runs from OnEnable, so the local player instance must already exist when the minimap is
		/// enabled.
		/// </summary>
		public void FocusOnPlayer() {
			cameraTransform.position = new Vector3(TorriRio.PlayerRemoteSetup.localPlayerInstance.transform.position.x, 0.0f, TorriRio.PlayerRemoteSetup.localPlayerInstance.transform.position.z);
			ApplyBounds();
		}

		public void OnScroll(BaseEventData eventData) {
			PointerEventData ev = eventData as PointerEventData;
			float zoomDistance = ev.scrollDelta.y * zoomSpeed;
			float oldZoom = camera.orthographicSize;
			if (zoomDistance < 0) {
				oldZoom /= Mathf.Pow(1.005f, zoomDistance); // Works since zoomDistance is negative.
			}
			if (zoomDistance > 0) {
				oldZoom *= Mathf.Pow(1.005f, -zoomDistance);
			}
			// The cursor's world offset from the camera centre is measured before and after
			// resizing, and the camera moves by the difference so the point under the cursor stays
			// put; for example, at the right edge with half-width 10, the offset goes from 10 to 5
			// after halving, and the camera shifts +5.
			Vector2 cursorNormalized = Unitize(ev.position);
			Rect viewport = VisibleRegion();
			Vector2 scroll = new Vector2(
				viewport.x + viewport.width * cursorNormalized.x - cameraTransform.localPosition.x,
				viewport.y + viewport.height * cursorNormalized.y - cameraTransform.localPosition.y
			);
			camera.orthographicSize = Mathf.Clamp(
				oldZoom,
				minZoom, 
				cameraBounds.height * 0.5f / Mathf.Max(1.0f, (float) camera.activeTexture.width / (float) camera.activeTexture.height)
			);
			viewport = VisibleRegion();
			Vector2 offset = new Vector2(
				viewport.x + viewport.width * cursorNormalized.x - cameraTransform.localPosition.x,
				viewport.y + viewport.height * cursorNormalized.y - cameraTransform.localPosition.y
			);
			cameraTransform.localPosition += new Vector3(scroll.x - offset.x, scroll.y - offset.y, 0.0f);
			ApplyBounds();
		}
    }
