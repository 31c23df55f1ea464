#!/usr/bin/env python3
"""Writes the game's placeholder content: Content.mgcb, one blank outline .bmp per image size
under Placeholders/, and the shape files (TERRAIN1.EGA, CREATUR1.EGA, INFO1.EGA, TALK1.EGA,
FONT.EGA) under ../Title/. The asset names come from the enums in ../src/Texture.cs. A shape file
is an Int16 count, then each shape's size in 8-pixel cells (x, y bytes); a texture is drawn at 4
screen pixels per EGA pixel, so its placeholder is 32 pixels per cell. Run it after changing a
size; its outputs are committed."""
import os, re, struct

HERE = os.path.dirname(os.path.abspath(__file__))
TITLE = os.path.join(HERE, '..', 'Title')

def enum(name):
    text = open(os.path.join(HERE, '..', 'src', 'Texture.cs')).read()
    body = re.search(r'enum ' + name + r'\s*\{(.*?)\}', text, re.S).group(1)
    return [m for m in (x.strip() for x in body.split(',')) if m and m != 'Size']

# Creature image sizes in cells, by name prefix; the first prefix that fits wins.
CREATURE_SIZES = [
    ('Turtle', 4, 2), ('PurpleEater', 2, 2), ('Bird', 2, 2), ('Cloud', 3, 2),
    ('SmallBlueExplosion', 1, 1), ('BlueExplosion', 2, 2), ('RedExplosion', 2, 2), ('Poof', 2, 3),
    ('Spring', 2, 2), ('Bubble', 1, 1), ('SmallMaleElf', 2, 2), ('SmallFemaleElf', 2, 2),
    ('Snake', 2, 2), ('Squid', 3, 2), ('Sploosh', 2, 2), ('Elfland', 12, 2), ('Gorgimer', 2, 3),
    ('Teleport', 2, 3), ('BrownMouse', 2, 2), ('Mouse', 2, 2), ('Bat', 2, 2), ('Board', 4, 1),
    ('DeflatedBalloon', 2, 2), ('Balloon', 4, 2), ('VerticalRope', 4, 3), ('Platform', 4, 1),
    ('Armor', 2, 2), ('Rope', 2, 2), ('PurplePotion', 1, 2), ('GreenPotion', 1, 2), ('RedPotion', 1, 2),
    ('MonsterEye', 2, 2), ('MonsterShot', 1, 1), ('MonsterSpike', 1, 1), ('Monster', 6, 5),
    ('Crystal', 1, 2), ('Hemisphere', 2, 2), ('Wood', 1, 1), ('Arrow', 1, 1), ('Number', 1, 1),
    ('Health', 1, 1), ('Cheat', 5, 1), ('Life', 5, 1), ('Score', 2, 1), ('Font', 1, 1),
]
PERSON = ('MaleElf', 'FemaleElf', 'Elfie', 'Elfita', 'GrandElf', 'ArmoredElf', 'Human')

def creature_size(name):
    if name.startswith(PERSON):
        return 2, 3
    if 'Hemisphere' in name:
        return 2, 2
    for prefix, w, h in CREATURE_SIZES:
        if name.startswith(prefix):
            return w, h
    return 1, 1

BUTTON_SIZE = (40, 40)
SCREEN_SIZES = {'Splash': (1280, 720), 'Screen0': (320, 180), 'Screen1': (320, 180), 'Disconnect': (200, 40)}

def bmp(path, w, h, thick=4):
    """A blank 32-bit placeholder: a white outline, transparent inside."""
    row_edge = b'\xff\xff\xff\xff' * w
    row_mid = b'\xff\xff\xff\xff' * thick + b'\0\0\0\0' * (w - 2 * thick) + b'\xff\xff\xff\xff' * thick
    pixels = b''.join(row_edge if y < thick or y >= h - thick else row_mid for y in range(h))
    header = struct.pack('<IiiHHIIiiII', 108, w, -h, 1, 32, 3, len(pixels), 2835, 2835, 0, 0)
    header += struct.pack('<IIII', 0x00ff0000, 0x0000ff00, 0x000000ff, 0xff000000) + b'BGRs' + bytes(48)
    with open(path, 'wb') as f:
        f.write(b'BM' + struct.pack('<IHHI', 14 + len(header) + len(pixels), 0, 0, 14 + len(header)))
        f.write(header + pixels)

SONGS = ('Sheep May Safely Graze - BWV 208', 'Netherworld Shanty', 'Running Fanfare')

def song_xnb(path):
    """A Song .xnb as MonoGame's SongProcessor writes it: it names Silence.ogg, one second long."""
    def string(text):
        return bytes([len(text)]) + text.encode()
    body = bytes([2]) + string('Microsoft.Xna.Framework.Content.SongReader') + bytes(4)
    body += string('Microsoft.Xna.Framework.Content.Int32Reader') + bytes(4)
    body += bytes([0, 1]) + string('Silence.ogg') + bytes([2]) + struct.pack('<i', 1000)
    with open(path, 'wb') as f:
        f.write(b'XNBd' + bytes([5, 0]) + struct.pack('<I', 10 + len(body)) + body)

def shapes(path, sizes):
    with open(path, 'wb') as f:
        f.write(struct.pack('<h', len(sizes)))
        for w, h in sizes:
            f.write(struct.pack('<BB', w, h))

def main():
    creatures, terrain, buttons = enum('CreatureImage'), enum('TerrainImage'), enum('ButtonImage')
    assets = []  # (asset name, pixel size)
    for name in creatures:
        if name == 'FontCopyright' or not name.startswith('Font'):
            w, h = creature_size(name)
            assets.append(('Textures/Creatures/' + name, (w * 32, h * 32)))
    assets += [('Textures/Terrain/' + name, (64, 64)) for name in terrain]
    assets += [('Textures/Buttons/' + name, BUTTON_SIZE) for name in buttons]
    assets += [('Textures/' + name, size) for name, size in SCREEN_SIZES.items()]

    os.makedirs(os.path.join(HERE, 'Placeholders'), exist_ok=True)
    for old in os.listdir(os.path.join(HERE, 'Placeholders')):
        os.remove(os.path.join(HERE, 'Placeholders', old))
    for size in sorted(set(s for _, s in assets)):
        bmp(os.path.join(HERE, 'Placeholders', '%dx%d.bmp' % size), *size)

    lines = ['#----------------------------- Global Properties ----------------------------#',
             '/outputDir:bin/$(Platform)', '/intermediateDir:obj/$(Platform)', '/platform:DesktopGL',
             '/config:', '/profile:Reach', '/compress:False', '',
             '#---------------------------------- Content ---------------------------------#',
             '# Generated by make_content.py: blank placeholders, one image per size.',
             '/importer:TextureImporter', '/processor:TextureProcessor',
             '/processorParam:ColorKeyEnabled=False', '/processorParam:GenerateMipmaps=False',
             '/processorParam:PremultiplyAlpha=True', '/processorParam:ResizeToPowerOfTwo=False',
             '/processorParam:MakeSquare=False', '/processorParam:TextureFormat=Color']
    lines += ['/build:Placeholders/%dx%d.bmp;%s' % (size + (name,)) for name, size in assets]
    lines += ['', '/importer:FontDescriptionImporter', '/processor:FontDescriptionProcessor',
              '/processorParam:PremultiplyAlpha=True', '/processorParam:TextureFormat=Color',
              '/build:Fonts/MinyaNouvelle.spritefont', '',
              '# The three songs are one second of silence, Audio/Silence.ogg.',
              '/copy:Audio/Silence.ogg']
    for song in SONGS:
        lines.append('/copy:Audio/%s.xnb' % song)
        song_xnb(os.path.join(HERE, 'Audio', song + '.xnb'))
    with open(os.path.join(HERE, 'Content.mgcb'), 'w') as f:
        f.write('\n'.join(lines) + '\n')

    os.makedirs(TITLE, exist_ok=True)
    creature_sizes = [creature_size(name) for name in creatures]
    shapes(os.path.join(TITLE, 'TERRAIN1.EGA'), [(2, 2)] * len(terrain))
    shapes(os.path.join(TITLE, 'CREATUR1.EGA'), creature_sizes[:408])
    shapes(os.path.join(TITLE, 'TALK1.EGA'), creature_sizes[408:515])
    shapes(os.path.join(TITLE, 'INFO1.EGA'), creature_sizes[515:532])
    shapes(os.path.join(TITLE, 'FONT.EGA'), [(1, 1)] * 96)

if __name__ == '__main__':
    main()
