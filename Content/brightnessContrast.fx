// Brightness and contrast for the whole screen, drawn through SpriteBatch.
// With Brightness 0 and Contrast 1 the picture is unchanged.
// tools/make_effect.py writes the OpenGL form of this effect, Content/brightnessContrast.xnb;
// keep the two in step.

float Brightness = 0;
float Contrast = 1;

texture Texture;
sampler TextureSampler : register(s0) = sampler_state
{
    Texture = <Texture>;
};

float4 PixelShaderFunction(float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 c = tex2D(TextureSampler, texCoord) * color;
    c.rgb = (c.rgb - 0.5) * Contrast + 0.5 + Brightness;
    return c;
}

technique BrightnessContrast
{
    pass P0
    {
        PixelShader = compile ps_2_0 PixelShaderFunction();
    }
}
