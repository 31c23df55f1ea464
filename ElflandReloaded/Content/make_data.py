#!/usr/bin/env python3
"""Writes the game's data files in the layouts that Data.cs init_data and map_object read:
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

# Terrain name: (image, animation_shapes, shape_set, animation_number, outline terrain). A tile's
# picture is the image, or a variant change_terrain picks animation_shapes further on per step; a
# tile animates through its animation_shapes frames when animation_number (the frames a picture
# is held) is not 0. second_pass puts a tile behind the creatures; only FRONT ones are drawn over them.
TERRAIN_TABLE = {
    'WALL': ('Wall', 1, NORMAL, 0, None),
    'SKY': ('Sky', 1, NORMAL, 0, None),
    'CLOUD': ('CloudMiddle', 1, HORIZONTAL_ENDS, 0, None),
    'SUN': ('Sun0', 4, NORMAL, 3, None),
    'GROUND': ('Ground', 1, NORMAL, 0, None),
    'GRASS': ('Grass', 1, NORMAL, 0, None),
    'ELFSIGN': ('GrandElfSignMiddle', 1, HORIZONTAL_ENDS, 0, None),
    'FLOWER': ('Flower', 1, NORMAL, 0, None),
    'TOPGATE': ('Gate0', 4, NORMAL, 4, None),
    'GATE': ('GateNoGrass', 1, VERTICAL_DOWN_END, 0, None),
    'TRUNK': ('TreeRepeat', 1, TREE_TRUNK, 0, None),
    'BRANCH': ('TreeBranch', 1, NORMAL, 0, None),
    'LEAVES': ('Leaves', 1, TREE_LEAVES, 0, None),
    'BOUNDSKY': ('Sky', 1, BOUNDARY_SET, 0, None),
    'OPENGATE': ('GateOpenNoGrass', 1, VERTICAL_DOWN_END, 0, None),
    'CANTGATE': ('GateNoGrass', 1, VERTICAL_DOWN_END, 0, None),
    'HILLL0': ('HillSlantUpRight0', 1, NORMAL, 0, None),
    'HILLL1': ('HillSlantUpRight1', 1, NORMAL, 0, None),
    'HILLL2': ('HillSlantUpRight2', 1, HILL_SIDE_SET, 0, None),
    'HILL': ('Hill', 1, HILL_SET, 0, None),
    'HILLR2': ('HillSlantUpLeft2', -1, HILL_SIDE_SET, 0, None),
    'HILLR1': ('HillSlantUpLeft1', 1, NORMAL, 0, None),
    'HILLR0': ('HillSlantUpLeft0', 1, NORMAL, 0, None),
    'WATER': ('Water0', 4, WATER_SET, 3, None),
    'SIGNPOST': ('SignPost', 1, NORMAL, 0, None),
    'SIGN1': ('GorgimerSignMiddle', 1, HORIZONTAL_ENDS, 0, None),
    'SIGN2': ('NotWelcomeSignMiddle', 1, HORIZONTAL_ENDS, 0, None),
    'SPIKES': ('SpikesCave', 1, SPIKE_SET, 0, None),
    'DARK': ('Cave', 1, NORMAL, 0, None),
    'LSWITCH': ('TransitionUp', 1, NORMAL, 0, None),
    'HALFSKY': ('TransitionMiddle', 1, NORMAL, 0, None),
    'DSWITCH': ('TransitionDown', 1, NORMAL, 0, None),
    'SKYBND': ('Sky', 1, BOUNDARY_SET, 0, None),
    'UPTOLL': ('BridgeDungeon', 1, NORMAL, 0, None),
    'DOWNTOLL': ('BridgeSky', 1, NORMAL, 0, None),
    'GEAR': ('BridgeWall', 1, NORMAL, 0, None),
    'BACKGRND': ('Dungeon', 1, NORMAL, 0, None),
    'STAIR1': ('StepUp', 1, NORMAL, 0, None),
    'STAIR2': ('StepDown', 1, NORMAL, 0, None),
    'LADDER': ('Ladder', 1, NORMAL, 0, None),
    'TORCH': ('Torch0', 3, NORMAL, 3, None),
    'POT': ('Cauldron0', 3, NORMAL, 3, None),
    'BACKBND': ('Dungeon', 1, ONE_REPLACE_BOUNDARY, 0, 'BACKGRND'),
    'LIGHTON': ('Dungeon', 1, NORMAL, 0, None),
    'LIGHTOFF': ('Dungeon', 1, NORMAL, 0, None),
    'GREYDOOR': ('WhiteDoor', 1, NORMAL, 0, 'BACKBND'),
    'PURPDOOR': ('PurpleDoor', 1, NORMAL, 0, 'BACKBND'),
    'PICTURE': ('Picture', 1, NORMAL, 0, None),
    'MAZE1': ('RedBeacon0', 4, NORMAL, 3, None),
    'MAZE2': ('BlueBeacon0', 4, NORMAL, 3, None),
    'BOMBWALL': ('BombWall', 1, NORMAL, 0, None),
    'FORCEFLD': ('BlueField0', 4, NORMAL, 2, None),
    'OPENRED': ('Wall', 1, NORMAL, 0, None),
    'CLOSERED': ('Dungeon', 1, NORMAL, 0, None),
    'OPENBLUE': ('Wall', 1, NORMAL, 0, None),
    'PEDESTAL': ('Column', 1, NORMAL, 0, None),
    'FORCENOP': ('CyanField0', 4, NORMAL, 2, None),
    'FORCEALM': ('GreenField0', 4, NORMAL, 2, None),
    'FORCELST': ('GreyField0', 4, NORMAL, 2, None),
    'YELLDOOR': ('StripedDoor0', 4, NORMAL, 3, None),
    'CE': ('Hint0', 4, NORMAL, 4, None),
    'SIGN3': ('SaveGameSignMiddle', 1, HORIZONTAL_ENDS, 0, None),
    'BOMBO': ('BombBerryDungeon', 1, NORMAL, 0, None),
    'SEEKO': ('SeekBerryDungeon', 1, OBJECT_SET, 0, None),
    'FLASHO': ('FlashBerryDungeon', 1, OBJECT_SET, 0, None),
    'MEGAO': ('BigBerryDungeon', 1, OBJECT_SET, 0, None),
    'GEMO': ('Gem0Dungeon', 4, OBJECT_SET, 3, None),
    'CHERRYO': ('CherryDungeon', 1, OBJECT_SET, 0, None),
    'GRAPEO': ('GrapeDungeon', 1, OBJECT_SET, 0, None),
    'WKEYO': ('WhiteKeyDungeon', 1, NORMAL, 0, None),
    'PKEYO': ('PurpleKeyDungeon', 1, NORMAL, 0, None),
    'PPOTO': ('PurplePotion0Dungeon', 3, NORMAL, 3, None),
    'RPOTO': ('RedPotion0Dungeon', 3, NORMAL, 3, None),
    'GPOTO': ('GreenPotion0Dungeon', 3, NORMAL, 3, None),
    'CHEESEO': ('CheeseDungeon', 1, NORMAL, 0, None),
    'ROPEO': ('RopeWater0', 4, NORMAL, 3, None),
    'BOARDO': ('BoardDungeon', 1, NORMAL, 0, None),
    'BALLOONO': ('DeflatedBalloonDungeon', 1, NORMAL, 0, None),
    'SUN2': ('Sun0', 4, NORMAL, 3, None),
    'ENDTERR': ('Sky', 1, NORMAL, 0, None),
}
FRONT = ('GRASS', 'FLOWER', 'LEAVES', 'WATER', 'ROPEO')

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

# Creature name: (image, kind, direction, stats 0..15, flags set). Stats: 0 jump strength, 1 frames
# a facing row (kind 0), a missile's frames, or an object's animation frames, 2 walk frames,
# 5 speed, 8 dialogue, 9 life (a missile's lifetime, an item's count), 10 phase, 13 damage,
# 14 quantity a pickup gives, 15 score. Flags: 2 and 3 pick the elves' jump and duck pictures,
# 5 tells Elfie from Elfita. Kinds: 0 creature, 1 object, 2 missile.
PLAYER = [0, 9, 5, 0, 0, 6, 0, 0, 0, 6, 1, 0, 0, 0, 0, 0]
ELF = [0, 9, 5, 0, 0, 1, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0]
KID = ELF
def item(frames, quantity, score):
    return [0, frames, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, quantity, score]
def effect(frames):
    return [0, frames] + [0] * 14
CREATURE_TABLE = {
    'ELFIE': ('ElfieLeft0', 0, 2, PLAYER, [2, 3, 5]),
    'ELFITA': ('ElfitaLeft0', 0, 2, PLAYER, [2, 3]),
    'TURTLE': ('TurtleLeft0', 0, 6, [0, 3, 3, 0, 0, 4, 0, 0, 1, 100, 0, 0, 0, 0, 0, 0], []),
    'PURPLE': ('PurpleEaterLeft0', 0, 6, [0, 5, 5, 0, 0, 2, 0, 0, 0, 2, 0, 0, 0, 2, 0, 100], []),
    'KNIGHT': ('ArmoredElfLeft0', 0, 2, PLAYER, [2, 3, 5]),
    'MALE': ('MaleElfLeft0', 0, 2, ELF, [2, 3, 5]),
    'FEMALE': ('FemaleElfLeft0', 0, 2, ELF, [2, 3]),
    'GRANDELF': ('GrandElfLeft0', 0, 2, ELF[:8] + [9] + ELF[9:], [2, 3, 5]),
    'BIRD': ('BirdLeft0', 0, 6, [0, 5, 5, 0, 0, 3, 0, 0, 0, 1, 0, 0, 0, 1, 0, 50], []),
    'BOMBOBJ': ('BombBerry0', 1, 2, item(8, 3, 10), []),
    'SEEKOBJ': ('SeekBerry0', 1, 2, item(8, 5, 10), []),
    'FLASHOBJ': ('FlashBerry0', 1, 2, item(8, 5, 5), []),
    'MEGAOBJ': ('BigBerry', 1, 2, item(1, 3, 10), []),
    'GEMOBJ': ('Gem0', 1, 2, item(4, 1, 25), []),
    'BOMBMIS': ('BombBerry0', 2, 2, [0, 4, 0, 0, 0, 8, 0, 0, 0, 20, 0, 0, 0, 0, 0, 0], []),
    'SEEKMIS': ('SeekBerry0', 2, 2, [0, 4, 0, 0, 0, 6, 0, 0, 0, 40, 0, 0, 0, 0, 0, 0], []),
    'FLASHMIS': ('FlashBerry0', 2, 2, [0, 4, 0, 0, 0, 8, 0, 0, 0, 20, 0, 0, 0, 0, 0, 0], []),
    'CLOUDMAN': ('CloudLeft0', 0, 6, [0, 3, 3, 0, 0, 0, 0, 0, 1, 100, 0, 0, 0, 0, 0, 0], []),
    'BANG': ('SmallBlueExplosion0', 1, 0, effect(3), []),
    'BIGBANG': ('BlueExplosion0', 1, 0, effect(3), []),
    'REDBANG': ('RedExplosion0', 1, 0, effect(3), []),
    'DEATH': ('Poof0', 1, 0, effect(9), []),
    'CHERRIES': ('Cherry', 1, 0, item(1, 1, 10), []),
    'GRAPES': ('Grape', 1, 0, item(1, 1, 50), []),
    'GATEPASS': ('WhiteKey', 1, 0, item(1, 1, 0), []),
    'SPRING': ('SpringLeft0', 0, 6, [0, 4, 3, 0, 0, 3, 0, 0, 0, 1, 0, 0, 0, 1, 0, 50], []),
    'BUBBLE': ('Bubble0', 2, 0, [0, 1, 0, 0, 0, 2, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0], []),
    'MALEKID': ('SmallMaleElfLeft0', 0, 2, KID, [2, 3, 5]),
    'FMALEKID': ('SmallFemaleElfLeft0', 0, 2, KID, [2, 3]),
    'SNAKE': ('SnakeLeft0', 0, 6, [0, 3, 3, 0, 0, 2, 0, 0, 0, 1, 0, 0, 0, 1, 0, 50], []),
    'SQUID': ('SquidLeft0', 0, 4, [0, 3, 3, 0, 0, 4, 0, 0, 1, 100, 0, 0, 0, 0, 0, 0], []),
    'SPLASH': ('Sploosh0', 1, 0, effect(6), []),
    'ELFLAND': ('Elfland0', 1, 0, effect(12), []),
    'TOLLMAN': ('HumanLeft0', 0, 6, [0, 5, 5, 0, 0, 1, 0, 0, 0, 100, 0, 0, 0, 0, 0, 0], [5]),
    'GORGIMER': ('Gorgimer0', 1, 0, [0, 4, 0, 0, 0, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0, 0], [5]),
    'GORGTELE': ('Teleport0', 1, 0, effect(3), []),
    'GOODRAT': ('BrownMouseLeft0', 0, 6, [0, 3, 3, 0, 0, 1, 0, 0, 1, 100, 0, 0, 0, 0, 0, 0], []),
    'RAT': ('MouseLeft0', 0, 6, [0, 3, 3, 0, 0, 3, 0, 0, 0, 1, 0, 0, 0, 1, 0, 50], []),
    'BAT': ('BatLeft0', 0, 6, [0, 5, 5, 0, 0, 3, 0, 0, 0, 1, 0, 0, 0, 1, 0, 50], []),
    'WHITEKEY': ('WhiteKey', 1, 0, item(1, 1, 10), []),
    'PURPKEY': ('PurpleKey', 1, 0, item(1, 1, 10), []),
    'BIGHEAL': ('PurplePotion0', 1, 0, item(3, 1, 25), []),
    'POISON': ('GreenPotion0', 1, 0, item(3, 1, 0), []),
    'EXTRA': ('RedPotion0', 1, 0, item(3, 1, 100), []),
    'CHEESE': ('Cheese', 1, 0, item(1, 1, 10), []),
    'ROPE': ('Rope', 1, 0, item(1, 1, 50), []),
    'BOARD': ('Board0', 1, 0, item(1, 1, 50), []),
    'BALLOON': ('DeflatedBalloon', 1, 0, item(1, 1, 50), []),
    'SWING': ('Platform0', 2, 2, [0, 1, 0, 0, 0, 3, 0, 0, 0, 30, 0, 0, 0, 0, 0, 0], []),
    'ARMOR': ('Armor', 1, 0, effect(1), []),
    'AIR1': ('Balloon0', 2, 4, [0, 1, 0, 0, 0, 2, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0], []),
    'AIR2': ('VerticalRopeLeft0', 2, 4, [0, 3, 0, 0, 0, 2, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0], []),
    'AIR3': ('Board0', 2, 4, [0, 1, 0, 0, 0, 2, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0], []),
    'REDBUT': ('RedHemisphere0', 1, 0, effect(1), []),
    'REDBUTON': ('RedHemisphere0', 1, 0, effect(4), []),
    'GRNBUT': ('GreenHemisphere0', 1, 0, effect(1), []),
    'GRNBUTON': ('GreenHemisphere0', 1, 0, effect(4), []),
    'CYNBUT': ('CyanHemisphere0', 1, 0, effect(1), []),
    'CYNBUTON': ('CyanHemisphere0', 1, 0, effect(4), []),
    'PURBUT': ('PurpleHemisphere0', 1, 0, effect(1), []),
    'PURBUTON': ('PurpleHemisphere0', 1, 0, effect(4), []),
    'BLUEBUT': ('BlueHemisphere0', 1, 0, effect(1), []),
    'BLUBUTON': ('BlueHemisphere0', 1, 0, effect(4), []),
    'REDBUTOF': ('RedHemisphereOff0', 1, 0, effect(3), []),
    'GRNBUTOF': ('GreenHemisphereOff0', 1, 0, effect(3), []),
    'CYNBUTOF': ('CyanHemisphereOff0', 1, 0, effect(3), []),
    'PURBUTOF': ('PurpleHemisphereOff0', 1, 0, effect(3), []),
    'BLUBUTOF': ('BlueHemisphereOff0', 1, 0, effect(3), []),
    'EYE': ('MonsterEyeLeft0', 0, 6, [0, 5, 5, 0, 0, 3, 0, 0, 0, 10, 0, 0, 0, 2, 0, 1000], []),
    'EYEBODY': ('MonsterLeft0', 0, 6, [0, 5, 5, 0, 0, 4, 0, 0, 0, 25, 0, 0, 0, 2, 0, 2000], []),
    'BIGMIS': ('MonsterShot0', 2, 0, [0, 4, 0, 0, 0, 4, 0, 0, 0, 40, 0, 0, 0, 0, 0, 0], []),
    'SMALLMIS': ('MonsterSpike0', 2, 0, [0, 4, 0, 0, 0, 5, 0, 0, 0, 30, 0, 0, 0, 0, 0, 0], []),
    'CRYSTAL': ('Crystal0', 1, 0, item(6, 1, 0), []),
}

def terrain_dat():
    out = b''
    for number in range(256):
        if number < len(TERRAIN):
            image, shapes, shape_set, frames, outline = TERRAIN_TABLE[TERRAIN[number]]
            outline = TERRAIN.index(outline) if outline else 0
            second = TERRAIN[number] not in FRONT
            out += struct.pack('<hbbbB?', TERRAIN_IMAGE.index(image), shapes, shape_set, frames, outline, second)
        else:
            out += struct.pack('<hbbbB?', 0, 1, NORMAL, 0, 0, False)
    return out

def creature_dat():
    out = b''
    for number in range(256):
        name = CREATURE[number] if number < len(CREATURE) else None
        image, kind, direction, stats, flags = CREATURE_TABLE.get(name, ('Poof0', 1, 0, effect(1), []))
        out += struct.pack('<h', CREATURE_IMAGE.index(image))
        out += b''.join(struct.pack('<h', stat) for stat in stats)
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
    out += struct.pack('<h', len(creatures))
    for fields in creatures:
        number, x, y = (int(v) for v in fields[:3])
        image, kind, direction, stats, flags = CREATURE_TABLE[CREATURE[number]]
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
