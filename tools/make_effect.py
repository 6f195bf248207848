#!/usr/bin/env python3
"""Writes Content/brightnessContrast.xnb, the compiled OpenGL (MonoGame MGFX, GLSL) form of
Content/brightnessContrast.fx, because the effect compiler does not run on Linux.

The XNB holds one Effect read by MonoGame's EffectReader: MGFX version 10 (MonoGame 3.8.x), OpenGL
profile, one technique with one pass that has a pixel shader only (SpriteBatch supplies the vertex
shader).  Parameters: Brightness (float, default 0), Contrast (float, default 1) and Texture.
As in MonoGame's own OpenGL effects the floats live in the uniform array ps_uniforms_vec4, one
vec4 register each (Brightness in [0].x, Contrast in [1].x), and the texture is read through the
sampler ps_s0 on texture unit 0, from the varyings vFrontColor and vTexCoord0 written by
SpriteBatch's vertex shader.

Run from the repository root:  python3 tools/make_effect.py
"""

import os
import struct
import sys
import zlib

OUT_FILE = os.path.join("Content", "brightnessContrast.xnb")

PIXEL_SHADER_GLSL = """\
#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform vec4 ps_uniforms_vec4[2];
uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;
	float brightness = ps_uniforms_vec4[0].x;
	float contrast = ps_uniforms_vec4[1].x;
	gl_FragColor = vec4((color.rgb - 0.5) * contrast + 0.5 + brightness, color.a);
}
"""

MGFX_VERSION = 10       # the only version MonoGame 3.8.x accepts
PROFILE_OPENGL = 0

# EffectParameterClass / EffectParameterType values
CLASS_SCALAR, CLASS_OBJECT = 0, 3
TYPE_SINGLE, TYPE_TEXTURE2D = 3, 7

# Parameter indices
P_BRIGHTNESS, P_CONTRAST, P_TEXTURE = 0, 1, 2


def i8(v): return struct.pack("<B", v)
def i16(v): return struct.pack("<h", v)
def u16(v): return struct.pack("<H", v)
def i32(v): return struct.pack("<i", v)
def f32(v): return struct.pack("<f", v)
def boolean(v): return i8(1 if v else 0)


def varint(n):
    """.NET 7-bit encoded integer."""
    out = b""
    while True:
        b = n & 0x7F
        n >>= 7
        if n:
            out += i8(b | 0x80)
        else:
            return out + i8(b)


def string(s):
    """.NET BinaryWriter string: 7-bit encoded byte length, then UTF-8."""
    raw = s.encode("utf-8")
    return varint(len(raw)) + raw


def no_annotations():
    return i32(0)


def parameter(klass, ptype, name, rows, cols, values=()):
    out = i8(klass) + i8(ptype) + string(name) + string("")  # semantic
    out += no_annotations()
    out += i8(rows) + i8(cols)
    out += i32(0)   # array elements
    out += i32(0)   # struct members
    for v in values:
        out += f32(v)
    return out


def effect_body():
    out = b""

    # Constant buffers: one, ps_uniforms_vec4, two registers.
    out += i32(1)
    out += string("ps_uniforms_vec4")
    out += i16(2 * 16)                                 # size in bytes
    out += i32(2)                                      # parameters in it
    out += i32(P_BRIGHTNESS) + u16(0)                  # parameter index, byte offset
    out += i32(P_CONTRAST) + u16(16)

    # Shaders: one pixel shader.
    glsl = PIXEL_SHADER_GLSL.encode("ascii")
    out += i32(1)
    out += boolean(False)                              # not a vertex shader
    out += i32(len(glsl)) + glsl
    out += i8(1)                                       # samplers
    out += i8(0)                                       # Sampler2D
    out += i8(0) + i8(0)                               # texture slot, sampler slot
    out += boolean(False)                              # no sampler state of its own
    out += string("ps_s0")
    out += i8(P_TEXTURE)                               # parameter holding its texture
    out += i8(1) + i8(0)                               # constant buffers used: [0]
    out += i8(0)                                       # vertex attributes

    # Parameters.
    out += i32(3)
    out += parameter(CLASS_SCALAR, TYPE_SINGLE, "Brightness", 1, 1, [0.0])
    out += parameter(CLASS_SCALAR, TYPE_SINGLE, "Contrast", 1, 1, [1.0])
    out += parameter(CLASS_OBJECT, TYPE_TEXTURE2D, "Texture", 0, 0)

    # Techniques: one, with one pass using the pixel shader only.
    out += i32(1)
    out += string("BrightnessContrast")
    out += no_annotations()
    out += i32(1)
    out += string("P0")
    out += no_annotations()
    out += i32(-1)                                     # vertex shader: none
    out += i32(0)                                      # pixel shader: shaders[0]
    out += boolean(False)                              # no blend state
    out += boolean(False)                              # no depth-stencil state
    out += boolean(False)                              # no rasterizer state
    return out


def mgfx():
    body = effect_body()
    effect_key = zlib.crc32(body) & 0x7FFFFFFF         # cache key for identical effects
    header = b"MGFX" + i8(MGFX_VERSION) + i8(PROFILE_OPENGL) + i32(effect_key)
    return header + body + b"MGFX"                     # the reader checks the signature at the end


def xnb(effect_data):
    content = varint(1)                                # type readers
    content += string("Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework")
    content += i32(0)                                  # reader version
    content += varint(0)                               # shared resources
    content += varint(1)                               # primary object: type reader 1
    content += i32(len(effect_data)) + effect_data
    header_size = 3 + 1 + 1 + 1 + 4
    # "XNB", platform 'd' (DesktopGL), format version 5, flags 0 (uncompressed), total size
    return b"XNB" + b"d" + i8(5) + i8(0) + i32(header_size + len(content)) + content


def main():
    root = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
    path = os.path.join(root, OUT_FILE)
    data = xnb(mgfx())
    with open(path, "wb") as f:
        f.write(data)
    print("wrote %s (%d bytes)" % (OUT_FILE, len(data)))
    return 0


if __name__ == "__main__":
    sys.exit(main())
