using System;

namespace ElflandReloaded {
   public static class Data {

      public const string TERRAIN_FILE_NAME = "Content\\Data\\TERRAIN1.DAT";
      public const string CREATURE_FILE_NAME = "Content\\Data\\CREATUR1.DAT";
      public const string SOUNDS_FILE_NAME = "Content\\Data\\SOUNDS1.DAT";
      public const string MUSIC_FILE_NAME = "Content\\Data\\MUSIC1.DAT";
      public const string INSTRUMENT_FILE_NAME = "Content\\Data\\INST1.DAT";

      public static terrain_type[] terrain;
      public static creature_type[] creature;
      public static sounds_type[] sounds;
      public static music_type[] music;
      public static instrument_type[] instrument;

      static Data() {
         terrain = new terrain_type[(int)Max.MAXIMUM_TERRAIN];
         for (int t = 0; t < (int)Max.MAXIMUM_TERRAIN; t++) {
            terrain[t] = new terrain_type();
         }
         creature = new creature_type[(int)Max.MAXIMUM_CREATURE];
         for (int c = 0; c < (int)Max.MAXIMUM_CREATURE; c++) {
            creature[c] = new creature_type();
         }
         sounds = new sounds_type[(int)Max.MAXIMUM_SOUNDS];
         for (int e = 0; e < (int)Max.MAXIMUM_SOUNDS; e++) {
            sounds[e] = new sounds_type();
          }
         music = new music_type[(int)Max.MAXIMUM_MUSIC];
         for (int m = 0; m < (int)Max.MAXIMUM_MUSIC; m++) {
            music[m] = new music_type();
         }
         instrument = new instrument_type[(int)Max.MAXIMUM_INSTRUMENTS];
         for (int i = 0; i < (int)Max.MAXIMUM_INSTRUMENTS; i++) {
            instrument[i] = new instrument_type();
         }
      }

      public static void init_data() {
         file_object f = new file_object();
         try {
            if (f.init_read(TERRAIN_FILE_NAME)) {
               for (short t = 0; t < (short)Max.MAXIMUM_TERRAIN; t++) {
                  terrain[t].shape_number = f.reader.ReadInt16();
                  terrain[t].animation_shapes = f.reader.ReadSByte();
                  terrain[t].shape_set = f.reader.ReadSByte();
                  terrain[t].animation_number = f.reader.ReadSByte();
                  terrain[t].outline_terrain = f.reader.ReadByte();
                  terrain[t].second_pass = f.reader.ReadBoolean();
               }
               f.close();
            }
            if (f.init_read(CREATURE_FILE_NAME)) {
               for (short c = 0; c < (short)Max.MAXIMUM_CREATURE; c++) {
                  creature[c].shape_number = f.reader.ReadInt16();
                  for (short s = 0; s < (short)Max.MAXIMUM_STATS; s++) {
                     creature[c].stats[s] = f.reader.ReadInt16();
                  }
                  for (short fl = 0; fl < (short)Max.MAXIMUM_FLAGS; fl++) {
                     creature[c].flags[fl] = f.reader.ReadBoolean();
                  }
                  creature[c].kind = f.reader.ReadSByte();
                  creature[c].direction = f.reader.ReadSByte();
               }
               f.close();
            }
            if (f.init_read(SOUNDS_FILE_NAME)) {
               for (short e = 0; e < (short)Max.MAXIMUM_SOUNDS; e++) {
                  sounds[e].size = f.reader.ReadInt16();
                  sounds[e].voice = null;
                  if (sounds[e].size != 0) {
                     sounds[e].voice = new byte[sounds[e].size];
                     if (sounds[e].voice != null) {
                        sounds[e].voice = f.reader.ReadBytes(sounds[e].size);
                     } else {
                        Global.error.init("Error: Not enough memory for sounds");
                     }
                  }
               }
               f.close();
            }
            if (f.init_read(MUSIC_FILE_NAME)) {
               for (short m = 0; m < (short)Max.MAXIMUM_MUSIC; m++) {
                  music[m].size = f.reader.ReadInt16();
                  music[m].voice = null;
                  if (music[m].size != 0) {
                     music[m].voice = new byte[music[m].size];
                     if (music[m].voice != null) {
                        music[m].voice = f.reader.ReadBytes(music[m].size);
                     } else {
                        Global.error.init("Error: Not enough memory for music");
                     }
                  }
               }
               f.close();
            }
            if (f.init_read(INSTRUMENT_FILE_NAME)) {
               for (short i = 0; i < (short)Max.MAXIMUM_INSTRUMENTS; i++) {
                  instrument[i].data = f.reader.ReadBytes((int)Max.INSTRUMENT_LENGTH);
               }
               f.close();
            }
         }
         catch {
            Global.error.init("Error: Unable to load data.");
         }
      }  // end init_data
   }  // end Data

   public static class Change {
     
      public static void change_terrain() {

         short i, j, k, l, m, n, o, p, q, r;
         for (i = 0; i < Global.map.x_size; i++) {
            j = -1;
            do {
               j++;
               q = Global.map.grid[i, j];
               r = Data.terrain[q].shape_number;
               n = Data.terrain[q].animation_shapes;

               bool background_found;
               switch ((ChangeType)Data.terrain[q].shape_set) {
                  case ChangeType.OBJECT_SET:
                     k = 0;
                     do {
                        k++;
                        l = 0;
                        o = 0;
                        switch (k) {
                           case 1:
                              l = 0;
                              o = -1;
                              break;
                           case 2:
                              l = 1;
                              o = 0;
                              break;
                           case 3:
                              l = 0;
                              o = 1;
                              break;
                           case 4:
                              l = -1;
                              o = 0;
                              break;
                        }
                        background_found = true;
                        switch ((Terrain)Global.map.grid[i + l, j + o]) {
                           case Terrain.WALL:
                           case Terrain.BACKGRND:
                           case Terrain.LADDER:
                              break;
                           case Terrain.SKY:
                              Global.map.shape_grid[i, j] = (short)(r + n);
                              break;
                           case Terrain.HILL:
                           case Terrain.DARK:
                              Global.map.shape_grid[i,j] = (short)(r + (n << 1));
                              break;
                           case Terrain.LEAVES:
                              Global.map.shape_grid[i,j] = (short)(r + (n << 1) + n);
                              break;
                           default:
                              background_found = false;
                              break;
                        }  // end switch
                     } while (background_found == false && k != 4);
                     break;

                  case ChangeType.BOUNDARY_SET:
                     if (Global.map.grid[i, j + 1] == (short)Terrain.GROUND) {
                        Global.map.shape_grid[i, j] = Data.terrain[(int)Terrain.GRASS].shape_number;
                     } else {
                        Global.map.shape_grid[i, j] = Data.terrain[(int)Terrain.SKY].shape_number;
                     }
                     break;

                  case ChangeType.WATER_SET:
                     if (Global.map.grid[i, j - 1] != (short)Terrain.WATER) {
                        if (Global.map.grid[i, j - 1] != (short)Terrain.SKY) {
                           Global.map.shape_grid[i, j] = (short)(r + n * 2);
                        } else {
                           Global.map.shape_grid[i, j] = (short)(r + n);
                        }
                     }
                     break;

                  case ChangeType.HILL_SIDE_SET:
                     Global.map.shape_grid[i, j - 1] = (short)(r + n);
                     break;

                  case ChangeType.HILL_SET:
                     if (Global.map.grid[i - 1, j + 1] == (short)Terrain.WATER) {
                        Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.HILL_LEFT_OPEN);
                     } else if (Global.map.grid[i + 1, j + 1] == (short)Terrain.WATER) {
                        Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.HILL_RIGHT_OPEN);
                     } else {
                        l = 0;
                        if (Global.map.grid[i, j - 1] < (short)Terrain.HILLL0 ||
                            Global.map.grid[i, j - 1] > (short)Terrain.WATER) {
                           l++;
                        }
                        if (Global.map.grid[i + 1, j] < (short)Terrain.HILLL0 ||
                            Global.map.grid[i + 1, j] > (short)Terrain.WATER) {
                           l += 2;
                        }
                        if (Global.map.grid[i, j + 1] < (short)Terrain.HILLL0 ||
                            Global.map.grid[i, j + 1] > (short)Terrain.WATER) {
                           if (Global.map.grid[i, j + 1] != (short)Terrain.GROUND) {
                              l += 4;
                           }
                        }
                        if (Global.map.grid[i - 1, j] < (short)Terrain.HILLL0 ||
                            Global.map.grid[i - 1, j] > (short)Terrain.WATER) {
                           l += 8;
                        }
                        o = 0;
                        switch (l) {
                           case 1:
                              o = (short)ChangeType.UP;
                              break;

                           case 2:
                              o = (short)ChangeType.RIGHT;
                              break;

                           case 3:
                              o = (short)ChangeType.UP_RIGHT;
                              break;

                           case 4:
                              o = (short)ChangeType.DOWN;
                              break;

                           case 6:
                              o = (short)ChangeType.DOWN_RIGHT;
                              break;

                           case 8:
                              o = (short)ChangeType.LEFT;
                              break;

                           case 9:
                              o = (short)ChangeType.UP_LEFT;
                              break;

                           case 12:
                              o = (short)ChangeType.DOWN_LEFT;
                              break;
                        }  // end switch
                        Global.map.shape_grid[i, j] = (short)(r + n * o);
                     }
                     break;

                  case ChangeType.VERTICAL_DOWN_END:
                     do {
                        j++;
                     } while (j < Global.map.y_size && Global.map.grid[i, j] == q);
                     if (Global.map.grid[i, j] == (short)Terrain.GROUND) {
                        j--;
                        Global.map.shape_grid[i, j] = (short)(r + n);
                     }
                     break;

                  case ChangeType.TREE_TRUNK:
                     if (Global.map.grid[i - 1, j] != q && Global.map.grid[i, j - 1] != q) {
                        l = i;
                        do {
                           l++;
                        } while (l < Global.map.x_size && Global.map.grid[l, j] == q);
                        l--;
                        o = i;
                        p = l;
                        m = 1;
                        while ((p - o) > 0) {
                           for (k = (short)(o + 1); k <= p - 1; k++) {
                              Global.map.shape_grid[k, j - m] = r;
                           }
                           if (m == 1) {
                              Global.map.shape_grid[o, j - m] = (short)(r + n * (short)ChangeType.TRUNK_START_SIDE_LEFT);
                              Global.map.shape_grid[p, j - m] = (short)(r + n * (short)ChangeType.TRUNK_START_SIDE_RIGHT);
                           } else {
                              Global.map.shape_grid[o, j - m] = (short)(r + n * (short)ChangeType.TRUNK_SIDE_LEFT);
                              Global.map.shape_grid[p, j - m] = (short)(r + n * (short)ChangeType.TRUNK_SIDE_RIGHT);
                           }
                           o++;
                           p--;
                           m++;
                        }  // end while
                        if ((p - o) == 0) {
                           Global.map.shape_grid[o, j - m] = (short)(r + n * (short)ChangeType.TRUNK_TOP);
                        }
                     }
                     break;

                  case ChangeType.ONE_REPLACE_BOUNDARY:
                     Global.map.shape_grid[i, j] = Data.terrain[Data.terrain[q].outline_terrain].shape_number;
                     break;

                  case ChangeType.SPIKE_SET:
                     if (Global.map.grid[i, j - 1] != (short)Terrain.DARK) {
                        Global.map.shape_grid[i, j] = (short)(r + n);
                     }
                     break;

                  case ChangeType.TREE_LEAVES:
                     r = Data.terrain[(int)Terrain.LEAVES].shape_number;
                     n = Data.terrain[(int)Terrain.LEAVES].animation_shapes;
                     if (Global.map.grid[i, j - 1] == (short)Terrain.SKY) {
                        if (Global.map.grid[i - 1, j - 1] == (short)Terrain.LEAVES ||
                            Global.map.grid[i - 1, j - 1] == (short)Terrain.TRUNK) {
                           Global.map.shape_grid[i, j - 1] = (short)(r + n * (short)ChangeType.UP_RIGHT);
                        } else if (Global.map.grid[i + 1, j - 1] == (short)Terrain.LEAVES ||
                                   Global.map.grid[i + 1, j - 1] == (short)Terrain.TRUNK) {
                           Global.map.shape_grid[i, j - 1] = (short)(r + n * (short)ChangeType.UP_LEFT);
                        } else {
                           Global.map.shape_grid[i, j - 1] = (short)(r + n * (short)ChangeType.UP);
                        }
                     }
                     if (Global.map.grid[i, j + 1] == (short)Terrain.SKY) {
                        if (Global.map.grid[i - 1, j + 1] == (short)Terrain.LEAVES ||
                            Global.map.grid[i - 1, j + 1] == (short)Terrain.TRUNK) {
                           Global.map.shape_grid[i, j + 1] = (short)(r + n * (short)ChangeType.DOWN_RIGHT);
                        } else if (Global.map.grid[i + 1, j + 1] == (short)Terrain.LEAVES ||
                                   Global.map.grid[i + 1, j + 1] == (short)Terrain.TRUNK) {
                           Global.map.shape_grid[i, j + 1] = (short)(r + n * (short)ChangeType.DOWN_LEFT);
                        } else {
                           Global.map.shape_grid[i, j + 1] = (short)(r + n * (short)ChangeType.DOWN);
                        }
                     }
                     if (Global.map.grid[i - 1, j] == (short)Terrain.SKY) {
                        if (Global.map.grid[i - 1, j - 1] == (short)Terrain.LEAVES ||
                            Global.map.grid[i - 1, j - 1] == (short)Terrain.TRUNK) {
                           Global.map.shape_grid[i - 1, j] = (short)(r + n * (short)ChangeType.DOWN_LEFT);
                        } else if (Global.map.grid[i - 1, j + 1] == (short)Terrain.LEAVES ||
                                   Global.map.grid[i - 1, j + 1] == (short)Terrain.TRUNK) {
                           Global.map.shape_grid[i - 1, j] = (short)(r + n * (short)ChangeType.UP_LEFT);
                        } else {
                           Global.map.shape_grid[i - 1, j] = (short)(r + n * (short)ChangeType.LEFT);
                        }
                     }
                     if (Global.map.grid[i + 1, j] == (short)Terrain.SKY) {
                        if (Global.map.grid[i + 1, j - 1] == (short)Terrain.LEAVES ||
                            Global.map.grid[i + 1, j - 1] == (short)Terrain.TRUNK) {
                           Global.map.shape_grid[i + 1, j] = (short)(r + n * (short)ChangeType.DOWN_RIGHT);
                        } else if (Global.map.grid[i + 1, j + 1] == (short)Terrain.LEAVES ||
                                   Global.map.grid[i + 1, j + 1] == (short)Terrain.TRUNK) {
                           Global.map.shape_grid[i + 1, j] = (short)(r + n * (short)ChangeType.UP_RIGHT);
                        } else {
                           Global.map.shape_grid[i + 1, j] = (short)(r + n * (short)ChangeType.RIGHT);
                        }
                     }
                     break;
               }  // end switch
            } while (j < (Global.map.y_size - 1));
         }  // end for i

         // change horizontal ends and tree trunks

         for (j = 0; j < Global.map.y_size; j++) {
            i = -1;
            do {
               i++;
               q = Global.map.grid[i, j];
               r = Data.terrain[q].shape_number;
               n = Data.terrain[q].animation_shapes;
               switch ((ChangeType)Data.terrain[q].shape_set) {
                  case ChangeType.HORIZONTAL_ENDS:
                     Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.LEFT_END);
                     do {
                        i++;
                     } while (i < Global.map.x_size && Global.map.grid[i, j] == q);
                     i--;
                     Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.RIGHT_END);
                     break;

                  case ChangeType.TREE_TRUNK:
                     l = r;
                     if (Global.map.grid[i, j + 1] == (short)Terrain.GROUND ||
                         Global.map.grid[i, j + 1] == (short)Terrain.TOPGATE) {
                        l = (short)(r + n * (short)ChangeType.TRUNK_GRASS);
                        Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_GRASS_LEFT);
                     } else {
                        if (Global.map.grid[i - 1, j] == (short)Terrain.SKY &&
                           (Global.map.grid[i - 1, j - 1] == (short)Terrain.LEAVES ||
                           Global.map.grid[i - 1, j - 1] == (short)Terrain.TRUNK)) {
                           Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_START_LEAVES_LEFT);
                        } else {
                           switch ((Terrain)Global.map.grid[i - 1, j]) {
                              case Terrain.LEAVES:
                              case Terrain.FLASHO:
                              case Terrain.GEMO:
                              case Terrain.CHERRYO:
                                 Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_LEAVES_LEFT);
                                 break;

                              case Terrain.BRANCH:
                                 Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_BRANCH_LEFT);
                                 break;

                              default:
                                 Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_SKY_LEFT);
                                 break;
                           }  // end switch
                        }
                     }
                     do {
                        i++;
                        if (Global.map.grid[i, j] == q) {
                           Global.map.shape_grid[i, j] = l;
                        }
                     } while (i < Global.map.x_size - 1 && Global.map.grid[i, j] == q);
                     if (Global.map.grid[i, j] != q) i--;
                     if (Global.map.grid[i, j + 1] == (short)Terrain.GROUND ||
                        Global.map.grid[i, j + 1] == (short)Terrain.TOPGATE) {
                        Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_GRASS_RIGHT);
                     } else {
                        if (Global.map.grid[i + 1, j] == (short)Terrain.SKY &&
                           (Global.map.grid[i + 1, j - 1] == (short)Terrain.LEAVES ||
                           Global.map.grid[i + 1, j - 1] == (short)Terrain.TRUNK)) {
                           Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_START_LEAVES_RIGHT);
                        } else {
                           switch ((Terrain)Global.map.grid[i + 1, j]) {
                              case Terrain.LEAVES:
                              case Terrain.FLASHO:
                              case Terrain.GEMO:
                              case Terrain.CHERRYO:
                                 Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_LEAVES_RIGHT);
                                 break;

                              case Terrain.BRANCH:
                                 Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_BRANCH_RIGHT);
                                 break;

                              default:
                                 Global.map.shape_grid[i, j] = (short)(r + n * (short)ChangeType.TRUNK_SKY_RIGHT);
                                 break;
                           }  // end switch
                        }
                     }
                     break;
               }  // end switch
            } while (i < Global.map.x_size - 1);
         }  // end for j

         Global.map.init_shape_count();
      }  // end change_terrain
   }  // end Change

   public static class PCSound {
      public static short pc_cutoff_value;
      public static long pc_sound_delay;

      static PCSound() {
         pc_cutoff_value = (short)PCSoundCons.DEFAULT_PC_CUTOFF_VALUE;
      }

      public static void change_to_pc_sound(short number) {

         // change a VOC sound to square wave sound for PC

         short i, j, k, m;
         byte b;
         short l = (short)(Data.sounds[number].size - 1);

         // old sound has 6 byte header 
         i = 6;
         byte voice1;
         byte voice2;
         byte height;
         byte pc_height = 0;
         do {
            j = i;
            voice1 = Data.sounds[number].voice[i];
            height = voice1;

            // note start and stop point
            voice2 = Data.sounds[number].voice[i + 1];
            if (height > voice2) {
               k = i;
               do {
                  k++;
                  height = Data.sounds[number].voice[k];
                  voice2 = k < l ? Data.sounds[number].voice[k + 1] : height;
               } while (k < l && height >= voice2);
               if (k > l) k = l;
               m = k;
               b = Data.sounds[number].voice[k];
            } else if (height < voice2) {
               k = i;
               do {
                  k++;
                  height = Data.sounds[number].voice[k];
                  voice2 = k < l ? Data.sounds[number].voice[k + 1] : height;
               } while (k < l && height <= voice2);
               if (k > l) k = l;
               m = k;
               b = Data.sounds[number].voice[k];
            } else {
               k = i;
               do {
                  k++;
                  height = Data.sounds[number].voice[k];
                  voice2 = k < l ? Data.sounds[number].voice[k + 1] : height;
               } while (k < l && height == voice2);
               if (k > l) k = l;
               m = k;
               b = Data.sounds[number].voice[k];
            }

            // calculate height of note
            if (j <= m) {
               if (System.Math.Abs(voice1 - b) > pc_cutoff_value) {
                  if (voice1 > b) {
                     for (k = j; k <= m; k++) {
                        Data.sounds[number].voice[k] = 0;
                     }
                     pc_height = 0;
                  } else {
                     for (k = j; k <= m; k++) {
                        Data.sounds[number].voice[k] = 255;
                     }
                     pc_height = 255;
                  }
               } else {
                  for (k = j; k <= m; k++) {
                     Data.sounds[number].voice[k] = pc_height;
                  }
               }
            }
            i = (short)(m + 1);
         } while (i < l);
      }  // end change_to_pc_sound

      public static void play_pc_sound(short number) {

         // play a square wave "PC" sound

         short j = 6;
         short k = (short)(Data.sounds[number].size - 1);
         do {
            byte height = Data.sounds[number].voice[j];
            j++;
            long timer = 0;
            do {
               timer++;
            } while (timer < pc_sound_delay);
         } while (j < k);
      }  // end play pc sound

      public static ushort play_partial_pc_sound(short number, ushort start, ushort length) {

         // play part of "PC" sound

         short j;
         if (start <= 6) {
            j = 6;
         } else {
            j = (short)start;
         }
         short k = (short)(j + length);
         short l = (short)(Data.sounds[number].size - 1);
         do {
            byte height = Data.sounds[number].voice[j];
            j++;
            long timer = 0;
            do {
               timer++;
            } while (timer < pc_sound_delay);
         } while (j < k && j < l);
         if (j >= k) {
            j = k;
         } else {
            j = (short)(l + 1);
         }
         return((ushort)j);
      }  // end partial_pc_sound

      public static void change_all_to_pc_sound() {
         for (short i = 0; i < (short)Max.MAXIMUM_SOUNDS; i++) {
            if (Data.sounds[i].size > 0) {
               change_to_pc_sound(i);
            }
         }
      }

   }
}
