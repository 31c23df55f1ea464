#!/usr/bin/env python3
"""Writes the game's data files in the layouts that DATA.CS init_data and map_object read:
Data/TERRAIN1.DAT, CREATUR1.DAT, SOUNDS1.DAT, MUSIC1.DAT, INST1.DAT, and ../Title/<MAP>.MAP from
Maps/<MAP>.txt. Run it after changing a table or a map; its outputs are committed.

A map text holds the tile rows (one character a tile, see TILES), then a line 'creatures', then
one creature a line: number x y [stat<index>=value ...] [dir=direction]."""
import os, re, struct

HERE = os.path.dirname(os.path.abspath(__file__))

def enum(file, name):
    text = open(os.path.join(HERE, '..', 'src', file)).read()
    body = re.search(r'enum ' + name + r'\s*\{(.*?)\}', text, re.S).group(1)
    body = re.sub(r'///[^\n]*|//[^\n]*', '', body)
    return [m.split('=')[0].strip() for m in body.split(',') if m.strip() and m.strip() != 'Size']

TERRAIN = enum('Terrain.cs', 'Terrain')
TERRAIN_IMAGE = enum('Texture.cs', 'TerrainImage')
CREATURE = enum('Creature.cs', 'Creature')
CREATURE_IMAGE = enum('Texture.cs', 'CreatureImage')

# ChangeType values (src/ChangeType.cs).
NORMAL, HORIZONTAL_ENDS, VERTICAL_DOWN_END, TREE_TRUNK, TREE_LEAVES, ONE_REPLACE_BOUNDARY, \
    HILL_SIDE_SET, HILL_SET, WATER_SET, BOUNDARY_SET, SPIKE_SET, OBJECT_SET = range(12)

# Terrain name: (image, animation_shapes, shape_set, animation_number, outline terrain, second_pass).
# animation_shapes is also the stride between the variants change_terrain picks; a tile animates
# through its animation_shapes frames when animation_number (frames a picture is held) is not 0.
TERRAIN_TABLE = {
    'WALL': ('Wall', 1, NORMAL, 0, None, False),
    'SKY': ('Sky', 1, NORMAL, 0, None, False),
    'CLOUD': ('CloudMiddle', 1, HORIZONTAL_ENDS, 0, None, False),
    'SUN': ('Sun0', 4, NORMAL, 4, None, False),
    'GROUND': ('Ground', 1, NORMAL, 0, None, False),
    'GRASS': ('Grass', 1, NORMAL, 0, None, True),
    'ELFSIGN': ('GrandElfSignMiddle', 1, HORIZONTAL_ENDS, 0, None, False),
    'FLOWER': ('Flower', 1, NORMAL, 0, None, True),
    'TOPGATE': ('Gate0', 1, NORMAL, 0, None, False),
    'GATE': ('GateNoGrass', 1, VERTICAL_DOWN_END, 0, None, False),
    'TRUNK': ('TreeRepeat', 1, TREE_TRUNK, 0, None, False),
    'BRANCH': ('TreeBranch', 1, NORMAL, 0, None, False),
    'LEAVES': ('Leaves', 1, TREE_LEAVES, 0, None, True),
    'BOUNDSKY': ('Sky', 1, BOUNDARY_SET, 0, None, False),
    'OPENGATE': ('GateOpenNoGrass', 1, VERTICAL_DOWN_END, 0, None, False),
    'CANTGATE': ('Gate1', 1, NORMAL, 0, None, False),
    'HILLL0': ('HillSlantUpRight0', 1, NORMAL, 0, None, False),
    'HILLL1': ('HillSlantUpRight1', 1, NORMAL, 0, None, False),
    'HILLL2': ('HillSlantUpRight2', 1, HILL_SIDE_SET, 0, None, False),
    'HILL': ('Hill', 1, HILL_SET, 0, None, False),
    'HILLR2': ('HillSlantUpLeft2', -1, HILL_SIDE_SET, 0, None, False),
    'HILLR1': ('HillSlantUpLeft1', 1, NORMAL, 0, None, False),
    'HILLR0': ('HillSlantUpLeft0', 1, NORMAL, 0, None, False),
    'WATER': ('Water0', 4, WATER_SET, 4, None, True),
    'SIGNPOST': ('SignPost', 1, NORMAL, 0, None, False),
    'SIGN1': ('GorgimerSignMiddle', 1, HORIZONTAL_ENDS, 0, None, False),
    'SIGN2': ('NotWelcomeSignMiddle', 1, HORIZONTAL_ENDS, 0, None, False),
    'SPIKES': ('SpikesCave', 1, SPIKE_SET, 0, None, False),
    'DARK': ('Cave', 1, NORMAL, 0, None, False),
    'LSWITCH': ('TransitionUp', 1, NORMAL, 0, None, False),
    'HALFSKY': ('TransitionMiddle', 1, NORMAL, 0, None, False),
    'DSWITCH': ('TransitionDown', 1, NORMAL, 0, None, False),
    'SKYBND': ('Sky', 1, BOUNDARY_SET, 0, None, False),
    'UPTOLL': ('BridgeWall', 1, NORMAL, 0, None, False),
    'DOWNTOLL': ('BridgeSky', 1, NORMAL, 0, None, False),
    'GEAR': ('Column', 1, NORMAL, 0, None, False),
    'BACKGRND': ('Dungeon', 1, NORMAL, 0, None, False),
    'STAIR1': ('StepUp', 1, NORMAL, 0, None, False),
    'STAIR2': ('StepDown', 1, NORMAL, 0, None, False),
    'LADDER': ('Ladder', 1, NORMAL, 0, None, False),
    'TORCH': ('Torch0', 3, NORMAL, 3, None, False),
    'POT': ('Cauldron0', 3, NORMAL, 3, None, False),
    'BACKBND': ('Dungeon', 1, NORMAL, 0, None, False),
    'LIGHTON': ('RedBeacon0', 4, NORMAL, 3, None, False),
    'LIGHTOFF': ('BlueBeacon0', 4, NORMAL, 3, None, False),
    'GREYDOOR': ('WhiteDoor', 1, NORMAL, 0, 'BACKGRND', False),
    'PURPDOOR': ('PurpleDoor', 1, NORMAL, 0, 'BACKGRND', False),
    'PICTURE': ('Picture', 1, NORMAL, 0, None, False),
    'MAZE1': ('RedHemisphere0Dungeon', 1, NORMAL, 0, None, False),
    'MAZE2': ('BlueHemisphere0Dungeon', 1, NORMAL, 0, None, False),
    'BOMBWALL': ('BombWall', 1, NORMAL, 0, 'BACKGRND', False),
    'FORCEFLD': ('BlueField0', 4, NORMAL, 2, None, False),
    'OPENRED': ('StripedDoor0', 1, NORMAL, 0, None, False),
    'CLOSERED': ('StripedDoor1', 1, NORMAL, 0, None, False),
    'OPENBLUE': ('StripedDoor2', 1, NORMAL, 0, None, False),
    'PEDESTAL': ('Column', 1, NORMAL, 0, None, False),
    'FORCENOP': ('CyanField0', 4, NORMAL, 2, None, False),
    'FORCEALM': ('GreenField0', 4, NORMAL, 2, None, False),
    'FORCELST': ('GreyField0', 4, NORMAL, 2, None, False),
    'YELLDOOR': ('StripedDoor3', 1, NORMAL, 0, None, False),
    'CE': ('Hint0', 4, NORMAL, 4, None, False),
    'SIGN3': ('SaveGameSignMiddle', 1, HORIZONTAL_ENDS, 0, None, False),
    'BOMBO': ('BombBerryDungeon', 1, NORMAL, 0, None, False),
    'SEEKO': ('SeekBerryDungeon', 1, OBJECT_SET, 0, None, False),
    'FLASHO': ('FlashBerryDungeon', 1, OBJECT_SET, 0, None, False),
    'MEGAO': ('BigBerryDungeon', 1, OBJECT_SET, 0, None, False),
    'GEMO': ('Gem0Dungeon', 4, OBJECT_SET, 3, None, False),
    'CHERRYO': ('CherryDungeon', 1, OBJECT_SET, 0, None, False),
    'GRAPEO': ('GrapeDungeon', 1, OBJECT_SET, 0, None, False),
    'WKEYO': ('WhiteKeyDungeon', 1, NORMAL, 0, None, False),
    'PKEYO': ('PurpleKeyDungeon', 1, NORMAL, 0, None, False),
    'PPOTO': ('PurplePotion0Dungeon', 3, NORMAL, 3, None, False),
    'RPOTO': ('RedPotion0Dungeon', 3, NORMAL, 3, None, False),
    'GPOTO': ('GreenPotion0Dungeon', 3, NORMAL, 3, None, False),
    'CHEESEO': ('CheeseDungeon', 1, NORMAL, 0, None, False),
    'ROPEO': ('RopeWater0', 4, NORMAL, 4, None, True),
    'BOARDO': ('BoardDungeon', 1, NORMAL, 0, None, False),
    'BALLOONO': ('DeflatedBalloonDungeon', 1, NORMAL, 0, None, False),
    'SUN2': ('Sun0', 4, NORMAL, 4, None, False),
    'ENDTERR': ('GreenHemisphere0Dungeon', 1, NORMAL, 0, None, False),
}

# Map characters, one a terrain.
TILES = {
    'WALL': '#', 'SKY': ' ', 'CLOUD': 'c', 'SUN': 'o', 'GROUND': 'G', 'GRASS': '"', 'ELFSIGN': 'E',
    'FLOWER': 'f', 'TOPGATE': 'T', 'GATE': '|', 'TRUNK': 't', 'BRANCH': '-', 'LEAVES': '%',
    'BOUNDSKY': 'B', 'OPENGATE': 'O', 'CANTGATE': 'X', 'HILLL0': 'a', 'HILLL1': 'b', 'HILLL2': 'd',
    'HILL': 'H', 'HILLR2': 'e', 'HILLR1': 'g', 'HILLR0': 'h', 'WATER': '~', 'SIGNPOST': 'P',
    'SIGN1': '1', 'SIGN2': '2', 'SPIKES': '^', 'DARK': '.', 'LSWITCH': 'L', 'HALFSKY': 'z',
    'DSWITCH': 'D', 'SKYBND': '[', 'UPTOLL': 'U', 'DOWNTOLL': '_', 'GEAR': 'K', 'BACKGRND': ',',
    'STAIR1': 's', 'STAIR2': 'S', 'LADDER': 'l', 'TORCH': 'i', 'POT': 'u', 'BACKBND': ']',
    'LIGHTON': 'n', 'LIGHTOFF': 'N', 'GREYDOOR': 'w', 'PURPDOOR': 'W', 'PICTURE': 'p', 'MAZE1': 'r',
    'MAZE2': 'R', 'BOMBWALL': 'M', 'FORCEFLD': 'F', 'OPENRED': '(', 'CLOSERED': ')',
    'OPENBLUE': '{', 'PEDESTAL': 'Q', 'FORCENOP': '4', 'FORCEALM': '5', 'FORCELST': '6',
    'YELLDOOR': 'Y', 'CE': 'C', 'SIGN3': '3', 'BOMBO': 'j', 'SEEKO': 'k', 'FLASHO': 'm',
    'MEGAO': 'q', 'GEMO': '*', 'CHERRYO': 'v', 'GRAPEO': 'x', 'WKEYO': '7', 'PKEYO': '8',
    'PPOTO': '9', 'RPOTO': '0', 'GPOTO': '!', 'CHEESEO': '&', 'ROPEO': '$', 'BOARDO': '=',
    'BALLOONO': '@', 'SUN2': 'V', 'ENDTERR': 'Z',
}

# Creature name: (image, kind, direction, {stat index: value}, [flag indices set]).
# Stats: 0 jump force, 1 frames a facing row, 2 walk frames, 5 speed, 9 life, 13 damage, 14 misc,
# 15 score. Kinds: 0 creature, 1 object, 2 missile.
ELF = {1: 9, 2: 5, 5: 3}
CREATURE_TABLE = {
    'ELFIE': ('ElfieLeft0', 0, 2, {**ELF, 9: 6}, [2, 3, 5]),
    'ELFITA': ('ElfitaLeft0', 0, 2, {**ELF, 9: 6}, [2, 3]),
    'ARMOR': ('ArmoredElfLeft0', 0, 2, {**ELF, 9: 6}, [2, 3]),
    'KNIGHT': ('ArmoredElfLeft0', 0, 2, {**ELF, 9: 6}, [2, 3, 5]),
    'CLOUDMAN': ('CloudLeft0', 0, 2, {1: 3, 2: 3, 5: 1}, []),
}

def terrain_dat():
    out = b''
    for number in range(256):
        if number < len(TERRAIN):
            image, shapes, shape_set, frames, outline, second = TERRAIN_TABLE[TERRAIN[number]]
            outline = TERRAIN.index(outline) if outline else 0
            out += struct.pack('<hbbbB?', TERRAIN_IMAGE.index(image), shapes, shape_set, frames, outline, second)
        else:
            out += struct.pack('<hbbbB?', 0, 1, NORMAL, 0, 0, False)
    return out

def creature_dat():
    out = b''
    for number in range(256):
        name = CREATURE[number] if number < len(CREATURE) else None
        image, kind, direction, stats, flags = CREATURE_TABLE.get(name, ('Poof0', 1, 2, {1: 1}, []))
        out += struct.pack('<h', CREATURE_IMAGE.index(image))
        out += b''.join(struct.pack('<h', stats.get(s, 0)) for s in range(16))
        out += b''.join(struct.pack('<?', f in flags) for f in range(8))
        out += struct.pack('<bb', kind, direction)
    return out

def map_file(name):
    lines = open(os.path.join(HERE, 'Maps', name + '.txt')).read().split('\n')
    split = lines.index('creatures')
    rows = [line for line in lines[:split] if not line.startswith(';')]
    width = max(len(row) for row in rows)
    tiles = {c: TERRAIN.index(t) for t, c in TILES.items()}
    out = struct.pack('<hh', width, len(rows))
    out += bytes(tiles[row.ljust(width)[x]] for row in rows for x in range(width))
    creatures = [line.split() for line in lines[split + 1:] if line.strip() and not line.startswith(';')]
    out += struct.pack('<B', len(creatures))
    for fields in creatures:
        number, x, y = (int(v) for v in fields[:3])
        image, kind, direction, stats, flags = CREATURE_TABLE.get(CREATURE[number], ('Poof0', 1, 2, {1: 1}, []))
        out += struct.pack('<h', number)
        for field in fields[3:]:
            key, value = field.split('=')
            if key.startswith('stat'):
                value = int(value)
                out += struct.pack('<bhhhh', int(key[4:]), value, value, 0, 0)
            elif key == 'dir':
                direction = int(value)
        out += struct.pack('<b', -1) + struct.pack('<b', -1)
        out += struct.pack('<bbh?bb?hh', 0, 0, CREATURE_IMAGE.index(image), True, 0, direction, True, x, y)
        out += struct.pack('<B', 0)
    return out

def main():
    data = os.path.join(HERE, 'Data')
    os.makedirs(data, exist_ok=True)
    tables = {'TERRAIN1.DAT': terrain_dat(), 'CREATUR1.DAT': creature_dat(),
              # No DOS sound data: the sounds play as XACT cues and the music through MediaPlayer.
              'SOUNDS1.DAT': bytes(2 * 256), 'MUSIC1.DAT': bytes(2 * 64), 'INST1.DAT': bytes(16 * 16)}
    for name, content in tables.items():
        open(os.path.join(data, name), 'wb').write(content)
    for text in sorted(os.listdir(os.path.join(HERE, 'Maps'))):
        name = os.path.splitext(text)[0]
        open(os.path.join(HERE, '..', 'Title', name + '.MAP'), 'wb').write(map_file(name))

if __name__ == '__main__':
    main()
