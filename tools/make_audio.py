#!/usr/bin/env python3
"""Writes the game's XACT audio files (PelrabexAudioProj.xgs, GameSounds.xwb, MusicBank.xwb,
SoundEffects.xsb) into Content/Audio/Unknown/ with a short silent placeholder for every cue,
because the XACT authoring tool does not run on Linux and the content pipeline has no XACT importer.

The files follow the layout that MonoGame 3.8.x's AudioEngine, WaveBank and SoundBank readers
expect (XGS format 42, XWB version 46, XSB format 43).  Checksums, hash tables and the other parts
those readers skip are written as zero (or 0xFFFFFFFF for an absent table).

Run from the repository root:  python3 tools/make_audio.py
"""

import os
import struct
import sys

OUT_DIR = os.path.join("Content", "Audio", "Unknown")

# ---------------------------------------------------------------------------
# What the game uses

# Categories, in file order.  XACT projects always begin with Global, Default and Music.
# (name, is_background_music)
CATEGORIES = [
    ("Global", False),
    ("Default", False),
    ("Music", True),
    ("GameSounds", False),
]

# Cues the game plays by name (AudioSystem / AudioEngineBase.PlaySound), exact case.
SOUND_CUES = [
    "BombExplode", "BombHiss", "bing1", "boost3", "ChompoChomps", "ChompoDisappears",
    "ChompoEndSound", "ChompoPortraitAppears", "CommandPieceActivated", "Congratulations",
    "CountdownBeep", "CountdownGo", "CursorMove", "DelaySolveInProgress", "GameOver", "GotItem",
    "ItemNotAvailable", "ItemSelected", "ItemUsed", "LightningBolt", "PenaltyPieceDrop",
    "PenaltyPieceDropMedium", "PenaltyPieceDropSmall", "PieceDrop", "PiecesDestroyedBig",
    "PiecesDestroyedNormal", "PlaneFlyOver", "powerdown", "Rotate", "SelbeVan",
    "SelectionChanged", "TimeStopEnd", "TimeStopStart",
]
MUSIC_CUES = ["LevelMusic", "MenuMusic"]

SOUND_SECONDS = 0.1
MUSIC_SECONDS = 0.5
SAMPLE_RATE = 22050
CHANNELS = 1
BYTES_PER_SAMPLE = 2  # 16-bit PCM

# The game opens MusicBank.xwb as a streaming bank.  MonoGame 3.8.x (DesktopGL) loads a
# streaming bank but cannot play from one (its WaveBank.PlatformCreateStream throws
# NotImplementedException), so the music cues play copies of the music waves that are kept in
# the in-memory bank GameSounds.xwb.  MusicBank.xwb still holds the music waves.  Set this to
# True for a runtime that does stream XACT wave banks.
MUSIC_CUES_USE_STREAMING_BANK = False

# Global and per-cue variables that every XACT project carries.
# (name, flags, init, min, max); flags: 1 public, 2 read-only, 4 per-cue instance, 8 reserved
VARIABLES = [
    ("SpeedOfSound", 0x1 | 0x8, 343.5, 0.0, 1000000.0),
    ("ReleaseTime", 0x1 | 0x2 | 0x4 | 0x8, 0.0, 0.0, 15000.0),
    ("AttackTime", 0x1 | 0x2 | 0x4 | 0x8, 0.0, 0.0, 15000.0),
    ("NumCueInstances", 0x1 | 0x2 | 0x4 | 0x8, 0.0, 0.0, 1024.0),
    ("Distance", 0x1 | 0x4 | 0x8, 0.0, 0.0, 1000000.0),
    ("DopplerPitchScalar", 0x1 | 0x4 | 0x8, 1.0, 0.0, 4.0),
    ("OrientationAngle", 0x1 | 0x4 | 0x8, 0.0, -180.0, 180.0),
]

VOLUME_0DB = 0xB4  # XACT's byte encoding of 0 dB
NONE = 0xFFFFFFFF  # offset of a table that is not present


def u8(v): return struct.pack("<B", v)
def u16(v): return struct.pack("<H", v)
def i16(v): return struct.pack("<h", v)
def u32(v): return struct.pack("<I", v)
def f32(v): return struct.pack("<f", v)


def fixed_name(name, size=64):
    raw = name.encode("ascii")
    assert len(raw) < size, name
    return raw + b"\0" * (size - len(raw))


def silence(seconds):
    frames = int(SAMPLE_RATE * seconds)
    return b"\0" * (frames * CHANNELS * BYTES_PER_SAMPLE)


def category_index(name):
    return [c[0] for c in CATEGORIES].index(name)


# ---------------------------------------------------------------------------
# Global settings (.xgs)

def make_xgs():
    header_size = 77
    cats = b""
    for name, music in CATEGORIES:
        cats += u8(0xFF)                  # max instances (0xFF: no limit)
        cats += u16(0) + u16(0)           # fade in / fade out, milliseconds
        cats += u8(0)                     # crossfade type (bits 0-2), max-instance behaviour (>> 3)
        cats += u16(0xFFFF if name == "Global" else 0)  # parent category
        cats += u8(VOLUME_0DB)            # volume
        cats += u8((0x1 if music else 0) | 0x2)  # 1: background music, 2: public
    variables = b""
    for name, flags, init, lo, hi in VARIABLES:
        variables += u8(flags) + f32(init) + f32(lo) + f32(hi)
    cat_names = b"".join(n.encode("ascii") + b"\0" for n, _ in CATEGORIES)
    var_names = b"".join(v[0].encode("ascii") + b"\0" for v in VARIABLES)

    cats_off = header_size
    vars_off = cats_off + len(cats)
    cat_names_off = vars_off + len(variables)
    var_names_off = cat_names_off + len(cat_names)

    h = b"XGSF"
    h += u16(0)                  # tool version
    h += u16(42)                 # format version
    h += u16(0)                  # checksum (not checked)
    h += u32(0) + u32(0)         # last modified (FILETIME)
    h += u8(1)                   # platform
    h += u16(len(CATEGORIES))
    h += u16(len(VARIABLES))
    h += u16(0) + u16(0)
    h += u16(0)                  # RPC curves
    h += u16(0)                  # DSP presets
    h += u16(0)                  # DSP parameters
    h += u32(cats_off)
    h += u32(vars_off)
    h += u32(NONE)
    h += u32(NONE)               # category name index
    h += u32(NONE)
    h += u32(NONE)               # variable name index
    h += u32(cat_names_off)
    h += u32(var_names_off)
    h += u32(NONE)               # RPC curves
    h += u32(NONE)               # DSP presets
    h += u32(NONE)               # DSP parameters
    assert len(h) == header_size
    return h + cats + variables + cat_names + var_names


# ---------------------------------------------------------------------------
# Wave banks (.xwb)

def wave_format():
    # bits 0-1 codec (0 = PCM), 2-4 channels, 5-22 sample rate, 23-30 block align,
    # 31 bits per sample (1 = 16-bit)
    align = CHANNELS * BYTES_PER_SAMPLE
    return (0 | (CHANNELS << 2) | (SAMPLE_RATE << 5) | (align << 23)
            | ((1 if BYTES_PER_SAMPLE == 2 else 0) << 31))


def make_xwb(bank_name, waves, streaming):
    """waves: list of (entry name, pcm bytes)."""
    alignment = 2048 if streaming else 4
    header_size = 4 + 4 + 4 + 5 * 8
    bank_data_size = 96
    meta_size = 24
    name_size = 64

    def align(n):
        return (n + alignment - 1) // alignment * alignment

    bank_data_off = header_size
    meta_off = bank_data_off + bank_data_size
    seek_off = meta_off + meta_size * len(waves)
    names_off = seek_off
    names_len = name_size * len(waves)
    data_off = align(names_off + names_len)

    meta = b""
    names = b""
    data = b""
    fmt = wave_format()
    for entry_name, pcm in waves:
        if len(data) % alignment:
            data += b"\0" * (alignment - len(data) % alignment)
        samples = len(pcm) // (CHANNELS * BYTES_PER_SAMPLE)
        meta += u32(samples << 4)    # flags (bits 0-3) and duration in samples
        meta += u32(fmt)
        meta += u32(len(data))       # offset in the wave data segment
        meta += u32(len(pcm))        # length in bytes
        meta += u32(0) + u32(0)      # loop start / loop length (samples)
        names += fixed_name(entry_name)
        data += pcm
    data_len = len(data)
    if len(data) % alignment:
        data += b"\0" * (alignment - len(data) % alignment)

    flags = (1 if streaming else 0) | 0x00010000  # type (0 in-memory, 1 streaming) | entry names
    bank = u32(flags) + u32(len(waves)) + fixed_name(bank_name)
    bank += u32(meta_size) + u32(name_size) + u32(alignment)
    bank += u32(0)                   # compact format
    bank += u32(0) + u32(0)          # build time (FILETIME)
    assert len(bank) == bank_data_size

    h = b"WBND" + u32(46) + u32(44)
    h += u32(bank_data_off) + u32(bank_data_size)  # bank data
    h += u32(meta_off) + u32(len(meta))            # entry metadata
    h += u32(seek_off) + u32(0)                    # seek tables
    h += u32(names_off) + u32(names_len)           # entry names
    h += u32(data_off) + u32(data_len)             # wave data
    assert len(h) == header_size

    out = h + bank + meta + names
    out += b"\0" * (data_off - len(out))
    return out + data


# ---------------------------------------------------------------------------
# Sound bank (.xsb)

def make_xsb(bank_name, wave_bank_names, cues):
    """cues: list of (cue name, category name, wave bank index, track index).
    Every cue is a simple cue playing one simple sound (one wave)."""
    header_size = 74 + 64
    wb_names = b"".join(fixed_name(n) for n in wave_bank_names)
    wb_names_off = header_size
    simple_off = wb_names_off + len(wb_names)
    sounds_off = simple_off + 5 * len(cues)
    sound_size = 12
    cue_names = b"".join(c[0].encode("ascii") + b"\0" for c in cues)
    cue_names_off = sounds_off + sound_size * len(cues)

    simple = b""
    sounds = b""
    for i, (name, category, bank, track) in enumerate(cues):
        simple += u8(0x04)                               # cue flags
        simple += u32(sounds_off + i * sound_size)       # offset of its sound
        sounds += u8(0)                                  # sound flags: simple, no RPC, no DSP
        sounds += u16(category_index(category))
        sounds += u8(VOLUME_0DB)
        sounds += i16(0)                                 # pitch
        sounds += u8(0)                                  # priority
        sounds += u16(0)                                 # filter
        sounds += u16(track)
        sounds += u8(bank)
    assert len(sounds) == sound_size * len(cues)

    h = b"SDBK"
    h += u16(0)                  # tool version
    h += u16(43)                 # format version
    h += u16(0)                  # checksum (not checked)
    h += u32(0) + u32(0)         # last modified (FILETIME)
    h += u8(1)                   # platform
    h += u16(len(cues))          # simple cues
    h += u16(0)                  # complex cues
    h += u16(0)
    h += u16(len(cues))          # total cues
    h += u8(len(wave_bank_names))
    h += u16(len(cues))          # sounds
    h += u16(len(cue_names))     # cue name table length
    h += u16(0)
    h += u32(simple_off)
    h += u32(NONE)               # complex cues
    h += u32(cue_names_off)
    h += u32(NONE)
    h += u32(NONE)               # variation tables
    h += u32(NONE)
    h += u32(wb_names_off)
    h += u32(NONE)               # cue name hash table
    h += u32(NONE)               # cue name hash values
    h += u32(sounds_off)
    h += fixed_name(bank_name)
    assert len(h) == header_size
    return h + wb_names + simple + sounds + cue_names


# ---------------------------------------------------------------------------

def main():
    root = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
    out_dir = os.path.join(root, OUT_DIR)
    os.makedirs(out_dir, exist_ok=True)

    game_waves = [(n, silence(SOUND_SECONDS)) for n in SOUND_CUES]
    music_waves = [(n, silence(MUSIC_SECONDS)) for n in MUSIC_CUES]

    # Wave bank 0: GameSounds (in memory), 1: MusicBank (streaming).
    cues = [(n, "GameSounds", 0, i) for i, n in enumerate(SOUND_CUES)]
    if MUSIC_CUES_USE_STREAMING_BANK:
        cues += [(n, "Music", 1, i) for i, n in enumerate(MUSIC_CUES)]
    else:
        cues += [(n, "Music", 0, len(game_waves) + i) for i, n in enumerate(MUSIC_CUES)]
        game_waves += music_waves

    files = {
        "PelrabexAudioProj.xgs": make_xgs(),
        "GameSounds.xwb": make_xwb("GameSounds", game_waves, streaming=False),
        "MusicBank.xwb": make_xwb("MusicBank", music_waves, streaming=True),
        "SoundEffects.xsb": make_xsb("SoundEffects", ["GameSounds", "MusicBank"], cues),
    }
    for name, data in files.items():
        with open(os.path.join(out_dir, name), "wb") as f:
            f.write(data)
        print("wrote %s (%d bytes)" % (os.path.join(OUT_DIR, name), len(data)))
    return 0


if __name__ == "__main__":
    sys.exit(main())
