/*
 * Holds a camera and viewport and turns them into the view and projection matrices used for
 * rendering. GetView and GetProjection only return what UpdateMatrices last computed, so it must
 * run again after the camera or viewport changes. Without a camera it uses a 45-degree field of
 * view, clip planes 1 to 100000, and a view at the origin looking along Vector3.Forward.
 */
using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework;

using CYVEREX.Framework.Render;

internal sealed class RenderView
{
	private Camera camera;
	private Matrix projection;
	private Matrix view;
	private Viewport viewport;

	public Camera GetCamera()
	{
		return this.camera;
	}
	internal void SetCamera([CanBeNull] Camera value) => this.camera = value;

	public Matrix GetView() => this.view;
	private void SetView(Matrix value) => this.view = value;

	public Matrix GetProjection() => this.projection;
	private void SetProjection(Matrix value) => this.projection = value;

	internal Viewport GetViewport() => this.viewport;
	internal void SetViewport([CanBeNull] Viewport value) => this.viewport = value;

	internal void UpdateMatrices()
	{
		float fov = MathHelper.ToRadians(45f);
		float nearClipPlane = 1f;
		float farClipPlane = 100000f;

		Camera camera = this.GetCamera();
		if (camera != null)
		{
			fov = camera.Fov;
			nearClipPlane = camera.NearClipPlane;
			farClipPlane = camera.FarClipPlane;

			// Rotating the default up and forward vectors by the camera's quaternion gives its
			// orientation, and the look-at target sits one unit ahead of the camera position.
			Quaternion rotation = camera.Rotation;
			Vector3 cameraUp = Vector3.Up;
			Vector3 cameraDirection = Vector3.Forward;
			Vector3.Transform(ref cameraUp, ref rotation, out cameraUp);
			Vector3.Transform(ref cameraDirection, ref rotation, out cameraDirection);
			Vector3 cameraLookAt = camera.Position+cameraDirection;

			this.SetView(Matrix.CreateLookAt(camera.Position, cameraLookAt, cameraUp));
		}
		else
		{
			this.SetView(Matrix.CreateLookAt(Vector3.Zero, Vector3.Forward, Vector3.Up));
		}

		// The aspect ratio comes from the stored viewport, so SetViewport has to happen before
		// this call for the projection to match it.
		this.SetProjection(Matrix.CreatePerspectiveFieldOfView(fov, this.GetViewport().AspectRatio, nearClipPlane, farClipPlane));
	}
}
