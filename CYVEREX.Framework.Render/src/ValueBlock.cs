/// <summary>
/// A plain value type holding eight floats, Value1 through Value8.
/// </summary>
internal struct ValueBlock
{
	public float Value1;

	public float Value2;

	public float Value3;

	public float Value4;

	public float Value5;

	public float Value6;

	public float Value7;

	public float Value8;
}
