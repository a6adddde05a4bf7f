using System;

internal sealed partial class ShaderParameterBinder : IDisposable
{
	private void BindParameters()
	{
		// The effect is created first because its parameters are read next.
		this.CreatePhoneEffect();
		this.transformParameter = this.defaultEffect.Parameters[StringResolver.DecodeString(-1137992558)];
		this.OnDeviceReset();
	}
}
