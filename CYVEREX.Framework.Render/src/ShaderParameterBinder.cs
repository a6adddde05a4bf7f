/*
 * Batches sprite quads into a dynamic vertex buffer and draws them through MonoGame. DrawSprites
 * first sets blend, depth, rasterizer and sampler states and the default effect's transform, and
 * creates any buffer that is missing or disposed. One of four copy methods then fills the vertices
 * staging array from the render states and passes each finished run to RenderTexturePasses, which
 * applies any custom effect's passes and calls DrawVertexRange to upload and draw. bufferPosition
 * persists across draws, so later batches append behind earlier ones until the buffer is
 * discarded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using CYVEREX.Framework.Render.Sprites;

internal sealed partial class ShaderParameterBinder : IDisposable
{
	/// <summary>
	/// 8192 vertices gives 2048 quads and 12288 indices; the highest vertex index, 8191, fits in
	/// the 16-bit indices the index buffer uses.
	/// </summary>
	private const int MaxVertexCount = 8 * 1024;

	private const int MaxQuadCount = MaxVertexCount / 4;
	private const int MaxIndexCount = MaxVertexCount * 6 / 4;

	private readonly IGraphicsDeviceService graphicsDeviceService;

	private DynamicIndexBuffer indexBuffer;

	/// <summary>
	/// Its pass is applied in ApplyRenderStates on every draw, before any custom effect's passes.
	/// </summary>
	private SpriteEffect defaultEffect;

	private DynamicVertexBuffer vertexBuffer;

	/// <summary>
	/// Next free quad slot in the dynamic vertex buffer, in the range 0 to MaxQuadCount.
	/// </summary>
	private int bufferPosition;

	[CanBeNull]
	private Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch;
	[CanBeNull]
	private BlendState blendState;
	[CanBeNull]
	private Effect customEffect;
	[CanBeNull]
	private DepthStencilState depthStencilState;
	[CanBeNull]
	private RasterizerState rasterizerState;
	[CanBeNull]
	private SamplerState samplerState;
	private Matrix transform;
	private bool disposed;

	/// <summary>
	/// Throws on a null service. If the device does not exist yet, BindParameters is deferred to
	/// the DeviceCreated event instead of running here.
	/// </summary>
	public ShaderParameterBinder([NotNull] IGraphicsDeviceService graphicsDeviceService)
	{
		if (graphicsDeviceService == null)
		{
			throw new ArgumentNullException(StringResolver.DecodeString(-1137992662), StringResolver.DecodeString(-1137992498));
		}

		this.SetTransform(Matrix.Identity);
		this.graphicsDeviceService = graphicsDeviceService;

		if (this.graphicsDeviceService.GraphicsDevice == null)
		{
			this.graphicsDeviceService.DeviceCreated += this.OnDeviceCreated;
			return;
		}

		this.BindParameters();
	}

	/// <summary>
	/// Staging array that the copy methods fill and DrawVertexRange uploads from; offsets into it
	/// count vertices, four per quad.
	/// </summary>
	private readonly VertexPositionColorTexture[] vertices = new VertexPositionColorTexture[MaxVertexCount];
	[CanBeNull]
	public BlendState GetBlendState() => this.blendState;
	public void SetBlendState([CanBeNull] BlendState value) => this.blendState = value;

	[CanBeNull]
	public Effect GetEffect() => this.customEffect;
	public void SetEffect([CanBeNull] Effect value) => this.customEffect = value;

	[CanBeNull]
	public DepthStencilState GetDepthStencilState() => this.depthStencilState;
	public void SetDepthStencilState([CanBeNull] DepthStencilState value) => this.depthStencilState = value;

	[CanBeNull]
	public RasterizerState GetRasterizerState() => this.rasterizerState;
	public void SetRasterizerState([CanBeNull] RasterizerState value) => this.rasterizerState = value;

	[CanBeNull]
	public SamplerState GetSamplerState() => this.samplerState;
	public void SetSamplerState([CanBeNull] SamplerState value) => this.samplerState = value;

	public Matrix GetTransform() => this.transform;
	public void SetTransform(Matrix value) => this.transform = value;

	private GraphicsDevice GetGraphicsDevice() => this.graphicsDeviceService.GraphicsDevice;

	private bool IsDisposed() => this.disposed;
	private void SetDisposed(bool value) => this.disposed = value;

	[NotNull]
	private static short[] BuildQuadIndices()
	{
		short[] result = new short[MaxIndexCount];

		for (int i = 0; i < MaxQuadCount; ++i)
		{
			result[i * 6] = (short)(i * 4);
			result[i * 6 + 1] = (short)(i * 4 + 1);
			result[i * 6 + 2] = (short)(i * 4 + 2);

			result[i * 6 + 3] = (short)(i * 4);
			result[i * 6 + 4] = (short)(i * 4 + 2);
			result[i * 6 + 5] = (short)(i * 4 + 3);
		}

		return result;
	}

	private void CreateBuffers()
	{
		// Create a dynamic vertex buffer if we don't already have one,
		// or if the previous one was disposed.
		if (this.vertexBuffer == null || this.vertexBuffer.IsDisposed)
		{
			this.vertexBuffer = new DynamicVertexBuffer(this.GetGraphicsDevice(), typeof(VertexPositionColorTexture), MaxVertexCount, BufferUsage.WriteOnly);
			// A new buffer holds no vertices yet, so writing restarts at the first quad slot.
			this.bufferPosition = 0;
		}

		if (this.indexBuffer != null && !this.indexBuffer.IsDisposed)
		{
			return;
		}

		// MonoGame cannot size an index type given as a Type, so the 16-bit element size is named instead.
		this.indexBuffer = new DynamicIndexBuffer(this.GetGraphicsDevice(), IndexElementSize.SixteenBits, MaxIndexCount, BufferUsage.WriteOnly);
		// The index pattern never changes, so it is uploaded once per index buffer.
		this.indexBuffer.SetData(BuildQuadIndices());
	}

	private void OnDeviceReset()
	{
		this.CreateBuffers();
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Does nothing on the finalizer path (disposing false) or once marked disposed. It disposes
	/// the SpriteBatch when one exists and the default effect otherwise, then both buffers.
	/// </summary>
	private void ReleaseResources(bool disposing)
	{
		if (!disposing)
		{
			return;
		}
		if (this.IsDisposed())
		{
			return;
		}

		try
		{
			if (this.spriteBatch != null)
			{
				this.spriteBatch.Dispose();
			}
			else
			{
				this.defaultEffect.Dispose();
			}

			this.DisposeBuffers();
			this.SetDisposed(true);
		}
		catch
		{
		}
	}

	private void DisposeBuffers()
	{
		if (this.vertexBuffer != null)
		{
			this.vertexBuffer.Dispose();
		}

		if (this.indexBuffer == null)
		{
			return;
		}

		this.indexBuffer.Dispose();
	}

	[UsedImplicitly]
	public void DrawSprites([NotNull] List<SpriteRenderState> states, int rendStart, bool isDirty, int fragmentsCount)
	{
		// States and buffers must be in place first, because the copy methods draw as soon as a
		// run is complete.
		ApplyRenderStates();
		if (isDirty)
		{
			if (fragmentsCount * 4 > MaxVertexCount)
			{
				this.CopyVerticesSplit(states, rendStart);
			}
			else
			{
				CopyVertices(states, rendStart);
			}
		}
		else if (fragmentsCount * 4 > MaxVertexCount)
		{
			CopyVerticesGroupedSplit(states, rendStart);
		}
		else
		{
			CopyVerticesGrouped(states, rendStart);
		}
	}

	private void DrawVertexRange([NotNull] Texture2D texture, int start, int fragmentsCount)
	{
		// start is a quad index into vertices; each round uploads quadCount quads to GPU slot
		// bufferPosition (byte offset bufferPosition * stride * 4) and draws them with indices
		// from bufferPosition * 6. Example: at bufferPosition 1500 with 800 quads, 548 fit and are
		// drawn; no slots then remain, so the buffer is discarded and the other 252 go to slot 0.
		while (fragmentsCount > 0)
		{
			// Work out how many quads can still fit in the current buffer.
			SetDataOptions options = SetDataOptions.NoOverwrite;
			int quadCount = fragmentsCount;

			if (quadCount > MaxQuadCount - this.bufferPosition)
			{
				quadCount = MaxQuadCount - this.bufferPosition;

				// Room for fewer than 256 quads (MaxQuadCount / 8) is not used: Discard lets the
				// driver supply fresh memory, and writing restarts at slot 0 with up to 2048
				// quads.
				if (quadCount < MaxQuadCount / 8)
				{
					this.bufferPosition = 0;
					options = SetDataOptions.Discard;
					quadCount = fragmentsCount;
					if (quadCount > MaxQuadCount)
					{
						quadCount = MaxQuadCount;
					}
				}
			}

			// Write as much of the batch as we can fit into the vertex buffer.
			this.vertexBuffer.SetData(
				this.bufferPosition * VertexPositionColorTexture.VertexDeclaration.VertexStride * 4,
				this.vertices, start * 4, quadCount * 4, VertexPositionColorTexture.VertexDeclaration.VertexStride, options);

			// Draw the contents of the vertex buffer.
			this.GetGraphicsDevice().DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, this.bufferPosition * 4, quadCount * 4,
				this.bufferPosition * 6, quadCount * 2);

			// Advance on to any remaining data.
			this.bufferPosition += quadCount;
			// start counts quads in the staging array and bufferPosition counts quad slots on the
			// GPU; both advance together but need not be equal.
			start += quadCount;
			fragmentsCount -= quadCount;
		}
	}

	/// <summary>
	/// With a custom effect, each pass is applied, the texture is bound to slot 0 after it, and the
	/// range is uploaded and drawn again, so a two-pass effect uses twice the buffer space. Without
	/// one, the default effect pass applied in ApplyRenderStates stays in force.
	/// </summary>
	private void RenderTexturePasses([NotNull] Texture2D texture, int start, int fragmentsCount)
	{
		if (this.GetEffect() != null)
		{
			int passCount = this.GetEffect().CurrentTechnique.Passes.Count;
			for (int i = 0; i < passCount; i++)
			{
				this.GetEffect().CurrentTechnique.Passes[i].Apply();

				this.GetGraphicsDevice().Textures[0] = texture;

				this.DrawVertexRange(texture, start, fragmentsCount);
			}
		}
		else
		{
			this.GetGraphicsDevice().Textures[0] = texture;

			this.DrawVertexRange(texture, start, fragmentsCount);
		}
	}

	private void BindBuffers()
	{
		this.CreateBuffers();

		this.GetGraphicsDevice().SetVertexBuffer(this.vertexBuffer);
		this.GetGraphicsDevice().Indices = this.indexBuffer;
	}

	private void ApplyRenderStates()
	{
		// Unset states fall back to alpha blending, no depth test, counter-clockwise culling and
		// linear clamped sampling.
		this.GetGraphicsDevice().BlendState = this.GetBlendState() ?? BlendState.AlphaBlend;
		this.GetGraphicsDevice().DepthStencilState = this.GetDepthStencilState() ?? DepthStencilState.None;
		this.GetGraphicsDevice().RasterizerState = this.GetRasterizerState() ?? RasterizerState.CullCounterClockwise;

		if (this.GetSamplerState() != null)
		{
			this.GetGraphicsDevice().SamplerStates[0] = this.GetSamplerState();
		}
		else
		{
			this.GetGraphicsDevice().SamplerStates[0] = SamplerState.LinearClamp;
		}

		// The sprite effect maps the viewport's pixels to clip space with y pointing down when its pass is
		// applied. XNA uses row vectors, so the custom transform applies before that mapping.
		this.defaultEffect.TransformMatrix = this.GetTransform();

		this.defaultEffect.CurrentTechnique.Passes[0].Apply();

		this.BindBuffers();
	}

	private void OnDeviceCreated([NotNull] object sender, [NotNull] EventArgs e)
	{
		this.BindParameters();
	}

	/// <summary>
	/// Works like CopyVerticesGrouped, but when the next state would push the staging array past
	/// MaxVertexCount, it draws the pending run and copies from offset 0 again. The current texture
	/// is kept, so a following state with the same texture continues the run without an extra
	/// flush.
	/// </summary>
	private void CopyVerticesGroupedSplit([NotNull] IList<SpriteRenderState> states, int rendStart)
	{
		Texture2D currentTexture = null;
		int vertexOffsetStart = 0;

		int fragmentsCount = 0;

		for (int i = 0; i < rendStart; i++)
		{
			SpriteRenderState state = states[i];
			Texture2D texture = state.GetStateTexture();
			int stateFragmentsCount = state.FragmentsCount;

			int vertexOffset = fragmentsCount * 4;
			int batchVertexCount = stateFragmentsCount * 4;

			if (vertexOffset + batchVertexCount > MaxVertexCount)
			{
				this.RenderTexturePasses(currentTexture, vertexOffsetStart, fragmentsCount - vertexOffsetStart);

				fragmentsCount = 0;
				vertexOffset = 0;
				vertexOffsetStart = 0;
			}

			Array.Copy(state.GetVertexBuffer(), 0, this.vertices, vertexOffset, batchVertexCount);

			if (texture != currentTexture)
			{
				if (fragmentsCount > vertexOffsetStart)
				{
					this.RenderTexturePasses(currentTexture, vertexOffsetStart, fragmentsCount - vertexOffsetStart);
				}
				vertexOffsetStart = fragmentsCount;
				currentTexture = texture;
			}

			fragmentsCount += stateFragmentsCount;
		}

		if (fragmentsCount > vertexOffsetStart)
		{
			this.RenderTexturePasses(currentTexture, vertexOffsetStart, fragmentsCount - vertexOffsetStart);
		}
	}

	/// <summary>
	/// Example: states A (2 quads, texture T1), B (3, T1) and C (1, T2) are copied at vertices 0, 8
	/// and 20. C's new texture flushes quads 0 to 4 with T1, and the final check draws quad 5 with
	/// T2.
	/// </summary>
	private void CopyVerticesGrouped([NotNull] IList<SpriteRenderState> states, int rendStart)
	{
		Texture2D currentTexture = null;
		int vertexOffsetStart = 0;

		int fragmentsCount = 0;

		for (int i = 0; i < rendStart; i++)
		{
			SpriteRenderState state = states[i];
			Texture2D texture = state.GetStateTexture();
			int stateFragmentsCount = state.FragmentsCount;

			int vertexOffset = fragmentsCount * 4;
			int batchVertexCount = stateFragmentsCount * 4;

			Array.Copy(state.GetVertexBuffer(), 0, this.vertices, vertexOffset, batchVertexCount);

			if (texture != currentTexture)
			{
				if (fragmentsCount > vertexOffsetStart)
				{
					this.RenderTexturePasses(currentTexture, vertexOffsetStart, fragmentsCount - vertexOffsetStart);
				}
				vertexOffsetStart = fragmentsCount;
				currentTexture = texture;
			}

			fragmentsCount += stateFragmentsCount;
		}

		if (fragmentsCount > vertexOffsetStart)
		{
			this.RenderTexturePasses(currentTexture, vertexOffsetStart, fragmentsCount - vertexOffsetStart);
		}
	}

	/// <summary>
	/// Copies states in order and draws every quad with states[0]'s texture, flushing whenever the
	/// next state would not fit. states must be non-empty even when rendStart is 0, since states[0]
	/// is read first.
	/// </summary>
	private void CopyVerticesSplit([NotNull] IList<SpriteRenderState> states, int rendStart)
	{
		Texture2D currentTexture = states[0].GetStateTexture();
		int fragmentsCount = 0;

		for (int i = 0; i < rendStart; ++i)
		{
			SpriteRenderState state = states[i];
			int stateFragmentsCount = state.FragmentsCount;

			int vertexOffset = fragmentsCount * 4;
			int batchVertexCount = stateFragmentsCount * 4;

			if (vertexOffset + batchVertexCount > MaxVertexCount)
			{
				this.RenderTexturePasses(currentTexture, 0, fragmentsCount);

				fragmentsCount = 0;
				vertexOffset = 0;
			}

			Array.Copy(state.GetVertexBuffer(), 0, this.vertices, vertexOffset, batchVertexCount);

			fragmentsCount += stateFragmentsCount;
		}

		if (fragmentsCount == 0)
		{
			return;
		}

		this.RenderTexturePasses(currentTexture, 0, fragmentsCount);
	}

	/// <summary>
	/// Same as CopyVerticesSplit without flushing; DrawSprites picks it only when the total fits in
	/// the staging array.
	/// </summary>
	private void CopyVertices([NotNull] IList<SpriteRenderState> states, int rendStart)
	{
		Texture2D currentTexture = states[0].GetStateTexture();
		int fragmentsCount = 0;

		for (int i = 0; i < rendStart; ++i)
		{
			SpriteRenderState state = states[i];
			int stateFragmentsCount = state.FragmentsCount;

			int vertexOffset = fragmentsCount * 4;
			int batchVertexCount = stateFragmentsCount * 4;

			Array.Copy(state.GetVertexBuffer(), 0, this.vertices, vertexOffset, batchVertexCount);

			fragmentsCount += stateFragmentsCount;
		}

		if (fragmentsCount == 0)
		{
			return;
		}

		this.RenderTexturePasses(currentTexture, 0, fragmentsCount);
	}

	/// <summary>
	/// Rewinds the GPU write cursor, so the next DrawVertexRange writes from slot 0.
	/// </summary>
	private void ResetBufferPosition(object sender, EventArgs e)
	{
		this.bufferPosition = 0;
	}

	/// <summary>
	/// Re-uploads the same pattern CreateBuffers writes, so indexBuffer must already exist.
	/// </summary>
	private void RestoreIndexData(object sender, EventArgs e)
	{
		this.indexBuffer.SetData(BuildQuadIndices());
	}
}
