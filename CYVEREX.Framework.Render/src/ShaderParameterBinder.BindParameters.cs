using System;
using Microsoft.Xna.Framework.Graphics;

internal sealed partial class ShaderParameterBinder : IDisposable
{
	private void BindParameters()
	{
		// MonoGame's own sprite effect stands for the platform effect: it projects the viewport's pixels and
		// applies the layer transform.
		this.defaultEffect = new SpriteEffect(this.GetGraphicsDevice());
		this.OnDeviceReset();
	}
}
