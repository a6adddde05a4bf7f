/*
 * Viewport keeps an XNA viewport struct as the single store of its position, size and depth range,
 * and forwards aspect ratio, projection and unprojection to it. It also holds an optional camera
 * and scene; assigning a scene makes sure the scene has a render command binding. ViewportLayout
 * keeps its viewports in one list that derived classes fill, and UpdateViewports hands the render
 * targets to each viewport's Update in list order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Commands;
using CYVEREX.Framework.Hierarchy;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Render
{
	/// <summary>
	/// 剪贴区 - 决定了设备投影矩阵的属性
	/// </summary>
	[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
	public abstract class Viewport
	{
		[CanBeNull]
		private GameObject scene;

		/// <summary>
		/// A mutable struct held by value: the setters below change this field in place, and
		/// GetXnaViewport returns a copy, so edits to that copy never reach this instance.
		/// </summary>
		private Microsoft.Xna.Framework.Graphics.Viewport viewport;

		private Camera camera;
	
		/// <summary>
		/// 宽高比
		/// </summary>
		public float AspectRatio
		{
			get
			{
				// Width divided by height, computed by XNA from the stored size; for example, 1280
				// by 720 gives about 1.78.
				return this.viewport.AspectRatio;
			}
		}

		/// <summary>
		/// 使用当前视窗绘制的摄影机
		/// </summary>
		[CanBeNull]
		public Camera Camera
		{
			get
			{
				return this.camera;
			}

			set
			{
				this.camera = value;
			}
		}
	
		/// <summary>
		/// 视窗高度
		/// </summary>
		public int Height
		{
			get
			{
				return this.viewport.Height;
			}

			// Only derived classes may resize or move the viewport; the X, Y and Width setters
			// follow the same in-place pattern.
			protected set
			{
				this.viewport.Height = value;
			}
		}
	
		/// <summary>
		/// 远截面
		/// </summary>
		public float MaxDepth
		{
			get
			{
				return this.viewport.MaxDepth;
			}

			set
			{
				this.viewport.MaxDepth = value;
			}
		}
	
		/// <summary>
		/// 近截面
		/// </summary>
		public float MinDepth
		{
			get
			{
				return this.viewport.MinDepth;
			}

			set
			{
				this.viewport.MinDepth = value;
			}
		}

		/// <summary>
		/// 场景本身
		/// </summary>
		[CanBeNull]
		public GameObject Scene
		{
			get
			{
				return this.scene;
			}

			set
			{
				// Assigning the same scene again returns here, so the binding check below runs
				// only when the scene changes.
				if (ReferenceEquals(this.scene, value))
				{
					return;
				}

				this.scene = value;

				// Clearing the scene skips binding creation and leaves the previous scene
				// untouched.
				if (this.scene == null)
				{
					return;
				}

				// A binding is created only when none exists, so a scene assigned to several
				// viewports keeps its existing binding.
				CommandBinding<GameTime> renderCommandBinding = this.scene.GetCommandBinding<GameTime>(RenderCommands.RenderCommand);
				if (renderCommandBinding == null)
				{
					this.scene.CreateCommandBinding<GameTime>(RenderCommands.RenderCommand);
				}
			}
		}

		/// <summary>
		/// 视窗宽度
		/// </summary>
		public int Width
		{
			get
			{
				return this.viewport.Width;
			}

			protected set
			{
				this.viewport.Width = value;
			}
		}

		/// <summary>
		/// 视窗在横轴上的坐标
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "It has enough meaning.", MessageId = "X")]
		public int X
		{
			get
			{
				return this.viewport.X;
			}

			protected set
			{
				this.viewport.X = value;
			}
		}

		/// <summary>
		/// 视窗在纵轴上的坐标
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "It has enough meaning.", MessageId = "Y")]
		public int Y
		{
			get
			{
				return this.viewport.Y;
			}

			protected set
			{
				this.viewport.Y = value;
			}
		}

		/// <summary>
		/// 更新场景绘制列表
		/// </summary>
		/// <param name="renderTargets"></param>
		protected internal abstract void Update([NotNull] IEnumerable<RenderTarget> renderTargets);

		/// <summary>
		/// Returns a copy of the struct for code in this assembly that needs the raw XNA viewport.
		/// </summary>
		internal Microsoft.Xna.Framework.Graphics.Viewport GetXnaViewport()
		{
			return this.viewport;
		}

		/// <summary>
		/// 从 3D 空间投影到 2D 屏幕空间上的物理坐标
		/// </summary>
		/// <param name="source"></param>
		/// <param name="projection"></param>
		/// <param name="view"></param>
		/// <param name="world"></param>
		/// <returns></returns>
		public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
		{
			// XNA maps the point through world, view and projection, then into this viewport's
			// pixel rectangle and depth range.
			return this.viewport.Project(source, projection, view, world);
		}

		/// <summary>
		/// 从 2D 屏幕坐标上的物理坐标反投影到 3D 空间上
		/// </summary>
		/// <param name="source"></param>
		/// <param name="projection"></param>
		/// <param name="view"></param>
		/// <param name="world"></param>
		/// <returns></returns>
		public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
		{
			// The inverse of Project: screen X and Y plus a depth go back to object space through
			// the same three matrices.
			return this.viewport.Unproject(source, projection, view, world);
		}
	}

	/// <summary>
	/// 剪贴区物理位置
	/// </summary>
	public abstract class ViewportLayout
	{
		/// <summary>
		/// 读取版剪贴区集合
		/// </summary>
		[NotNull]
		private readonly ReadOnlyCollection<Viewport> readOnlyCollection;

		/// <summary>
		/// 剪贴区集合
		/// </summary>
		[NotNull]
		private readonly Collection<Viewport> viewportCollection = new Collection<Viewport>();

		/// <summary>
		/// 初始化 <see cref="ViewportLayout"/> 实例。
		/// </summary>
		protected ViewportLayout()
		{
			// Wraps the list instead of copying it, so changes made through ViewportCollection
			// appear in Viewports at once.
			this.readOnlyCollection = new ReadOnlyCollection<Viewport>(this.viewportCollection);
		}

		/// <summary>
		/// 此布局中每个剪贴区
		/// </summary>
		[NotNull]
		public ReadOnlyCollection<Viewport> Viewports
		{
			get
			{
				return this.readOnlyCollection;
			}
		}

		/// <summary>
		/// 供派生类更新此布局中的<see cref="Viewports"/>
		/// </summary>
		[NotNull]
		protected internal Collection<Viewport> ViewportCollection
		{
			get
			{
				return this.viewportCollection;
			}
		}

		internal void UpdateViewports([NotNull] IEnumerable<RenderTarget> renderTargets)
		{
			// The render targets are passed on as given, so each viewport's Update may enumerate
			// the same sequence again.
			for (int index = 0; index < this.Viewports.Count; index++)
			{
				Viewport viewport = this.Viewports[index];
				viewport.Update(renderTargets);
			}
		}
	}
}
