using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Assets;

namespace CYVEREX.Framework.Render.Sprites
{
	/// <summary>
	/// 渲染成批的粒子系统接口
	/// </summary>
	public interface ISpriteParticleSystem : IDisposable
	{
		/// <summary>
		/// 初始化粒子系统
		/// </summary>
		/// <param name="sprite"></param>
		/// <returns></returns>
		[NotNull]
		IEnumerable<SpriteRenderState> Initialize([NotNull] Sprite sprite);

		/// <summary>
		/// 重置状态
		/// </summary>
		void Reset();

		/// <summary>
		/// 更新状态
		/// </summary>
		/// <param name="gameTime"></param>
		void Update([NotNull] GameTime gameTime);

		/// <summary>
		/// 更新精灵颜色
		/// </summary>
		/// <param name="color"></param>
		void UpdateParticlesColor(Color color);

		/// <summary>
		/// 更新精灵层深度
		/// </summary>
		/// <param name="layerDepth"></param>
		void UpdateParticlesLayerDepth(float layerDepth);

		/// <summary>
		/// 更新精灵不透明度
		/// </summary>
		/// <param name="opacity"></param>
		void UpdateParticlesOpacity(float opacity);

		/// <summary>
		/// 更新精灵位置
		/// </summary>
		/// <param name="oldPosition"></param>
		/// <param name="newPosition"></param>
		void UpdateParticlesPosition(Vector2 oldPosition, Vector2 newPosition);

		/// <summary>
		/// 更新精灵旋转
		/// </summary>
		/// <param name="oldRotation"></param>
		/// <param name="newRotation"></param>
		void UpdateParticlesRotation(float oldRotation, float newRotation);

		/// <summary>
		/// 更新精灵大小
		/// </summary>
		/// <param name="oldScale"></param>
		/// <param name="newScale"></param>
		void UpdateParticlesScale(Vector2 oldScale, Vector2 newScale);
	}
}
