/*
 * Blurs the camera image without a depth texture, using a two-pass material at half resolution.
 * CheckResources builds the material from fastBloomShader and disables the effect when it is
 * unsupported. OnDisable destroys the material, and the next check creates it again.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	[AddComponentMenu("MiniCustom/dofNoDepth")]
	public class DofNoDepth : PostEffectsBase
	{
		public Shader fastBloomShader;
		private Material fastBloomMaterial;

		[Range(0.25f, 1.5f)]
		public float blurSize = 1f;

		public override bool CheckResources()
		{
			this.CheckSupport(false);
			this.fastBloomMaterial = this.CheckShaderAndCreateMaterial(this.fastBloomShader, this.fastBloomMaterial);
			if (!this.isSupported)
			{
				this.ReportAutoDisable();
			}
			return this.isSupported;
		}

		private void OnDisable()
		{
			if (this.fastBloomMaterial)
			{
				UnityEngine.Object.DestroyImmediate(this.fastBloomMaterial);
			}
		}

		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			// When unsupported, the image is copied through unchanged so the camera still shows
			// output.
			if (!CheckResources())
			{
				Graphics.Blit(source, destination);
				return;
			}
			int sizeCoefficient = 2;
			// Integer division halves each side, so 1920x1080 becomes 960x540 and an odd 1081
			// becomes 540.
			int width = source.width / sizeCoefficient;
			int height = source.height / sizeCoefficient;
			RenderTexture temporary = RenderTexture.GetTemporary(width, height, 0, source.format);
			fastBloomMaterial.SetFloat("_BlurScale", blurSize);
			Graphics.Blit(source, temporary, fastBloomMaterial, 0);
			// Pass 1 reads the blurred half-size texture as input and the full-size source as
			// _ScreenTex.
			fastBloomMaterial.SetTexture("_ScreenTex", source);
			Graphics.Blit(temporary, destination, fastBloomMaterial, 1);
			// The temporary texture is released every frame after its last use.
			RenderTexture.ReleaseTemporary(temporary);
		}
	}
}
