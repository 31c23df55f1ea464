/*
 * Runs one frame of behaviour for every creature and terrain tile. move_all_creatures walks the
 * creature list and sends each entry's handler in creature_programs a MOVE_MESSAGE to choose a
 * direction. It then moves the creature in up to three passes: a forced push, its own move, and
 * gravity. In each pass the terrain handlers in terrain_programs, and creature handlers answering
 * COLLISION_MESSAGE, can push it back. Handlers and the movement code pass data through the static
 * fields below rather than through parameters: a handler sets direction, dont_drop, pushed_back or
 * teleported, and the movement code reads them right after the call. init_programs must fill both
 * tables before any frame runs; the remaining methods cover score, damage, inventory items and the
 * dialogue and puzzle logic that collisions trigger.
 */
using System;

namespace ElflandReloaded
{
    public static class Programs
    {
        /// <summary>
        /// Signature for creature handlers. message is one of the ProgramCons messages, you is the
        /// list index of the creature the handler belongs to, and it is the list index of the other
        /// party of a collision, or -1 when there is none.
        /// </summary>
        public delegate void creature_program(sbyte message, short you, short it);
        /// <summary>
        /// Signature for terrain handlers. move_all_creatures sends the literal 0 while scanning
        /// the tiles under a proposed box and 1 once the position has settled, and the handlers
        /// compare these with MOVE_MESSAGE and COLLISION_MESSAGE. it is always the index of the
        /// creature being moved; the tile itself is found through terrain_x and terrain_y.
        /// </summary>
        public delegate void terrain_program(sbyte message, short it);

        /// <summary>
        /// Dispatch table indexed by the creature number stored in each list entry. The mover is
        /// called through creature_programs[what], and the other side of a collision through its
        /// own entry's creature_number.
        /// </summary>
        public static creature_program[] creature_programs = new creature_program[(int)Max.MAXIMUM_CREATURE];
        /// <summary>
        /// Dispatch table indexed by the terrain number stored in Global.map.grid; every tile that
        /// the mover's box covers is called through it.
        /// </summary>
        public static terrain_program[] terrain_programs = new terrain_program[(int)Max.MAXIMUM_TERRAIN];
        /// <summary>
        /// Direction the current creature moves in during this pass, or -1 for none. It is set to
        /// -1 before MOVE_MESSAGE and the handler chooses it. The forced pass and the gravity pass
        /// then overwrite it, and handlers that receive COLLISION_MESSAGE read it to tell which
        /// pass is running.
        /// </summary>
        public static sbyte direction;
        /// <summary>
        /// Facing stored in the list entry at the start of the frame. Handlers that keep walking
        /// copy it into direction, and the movement code updates it when a real direction is
        /// chosen.
        /// </summary>
        public static sbyte old_direction;
        /// <summary>
        /// Kind of the creature being moved: object, missile, creature and so on. Terrain handlers
        /// use it to decide whether to block the mover, explode it as a missile, or ignore it.
        /// </summary>
        public static sbyte creature_kind;
        /// <summary>
        /// List index of the creature being moved. Handlers compare i with 0 to tell whether the
        /// player is the mover or the one being touched.
        /// </summary>
        public static short i;
        /// <summary>
        /// Position of the other creature in the current collision test; it is kept so the
        /// step-back loop can repeat the shape test against it.
        /// </summary>
        public static short creature_x;
        public static short creature_y;
        /// <summary>
        /// Grid cell of the tile whose handler is running; terrain handlers read this cell and may
        /// rewrite it.
        /// </summary>
        public static short terrain_x;
        public static short terrain_y;
        /// <summary>
        /// Proposed position of the mover in pixels. Creature handlers read it as the mover's
        /// location, and terrain handlers push it back; the final value is written to the list
        /// entry at the end of each pass.
        /// </summary>
        public static short x;
        public static short y;
        /// <summary>
        /// Right and bottom edges of the mover's box, exclusive: x plus the shape's x_size times 8.
        /// wall_program and the slope handlers move these edges together with x and y.
        /// </summary>
        public static short x_end;
        public static short y_end;
        /// <summary>
        /// Box edges at the start of the pass. branch_program and cloud_program compare old_y_end
        /// with a tile's surface so that only a creature that started above the surface can land on
        /// it.
        /// </summary>
        public static short old_x_end;
        public static short old_y_end;
        /// <summary>
        /// Creature number of the mover, the index into Data.creature and creature_programs.
        /// Terrain handlers switch on it to treat particular creatures, such as BUBBLE, SQUID,
        /// BIRD, BAT and TURTLE, differently.
        /// </summary>
        public static short what;
        /// <summary>
        /// Destination applied to the mover after its pass settles, when a handler has set
        /// teleported.
        /// </summary>
        public static short teleport_x;
        public static short teleport_y;
        /// <summary>
        /// Working copy of an animation frame, kept so that handlers such as one_cycle_program,
        /// gorgimer_program and death_program can check whether a cycle is back at 0.
        /// </summary>
        public static short animation;
        /// <summary>
        /// Tile span of the mover's box, clamped to the map. The scan lowers where_x and where_y by
        /// one before it starts, so after the scan they sit one below the first covered cell.
        /// </summary>
        public static short where_x;
        public static short where_y;
        public static short where_x_end;
        public static short where_y_end;
        /// <summary>
        /// Set by a terrain or collision handler that has moved or blocked the mover. The terrain
        /// scan repeats while it is set, and a collision uses it to decide whether to step the
        /// mover back.
        /// </summary>
        public static bool pushed_back;
        /// <summary>
        /// Set by a collision handler, gorgimer_program, so that the settled position is replaced
        /// with teleport_x and teleport_y.
        /// </summary>
        public static bool teleported;
        /// <summary>
        /// Cleared before each MOVE_MESSAGE. A handler, or water_program's COLLISION call for a
        /// turtle, sets it to skip the gravity pass; this is how flying and floating creatures stay
        /// up.
        /// </summary>
        public static bool dont_drop;
        /// <summary>
        /// While true, a mover pushed back by a creature is not stepped back past the point where
        /// its pass started. Handlers clear it so that a creature landing on a moving one can be
        /// pushed above it.
        /// </summary>
        public static bool collision_dont_go_past_old_xy;
        /// <summary>
        /// Set by a MOVE_MESSAGE handler so that a missile-kind mover builds up speed through
        /// ACCELER instead of moving at full SPEED straight away.
        /// </summary>
        public static bool missile_accelerate;
        /// <summary>
        /// Which pass is running. It starts at FORCED_VECTOR, and each vector_number++ moves it on:
        /// first to MOVE_VECTOR for the creature's own move, then to GRAVITY_VECTOR for falling or
        /// rising. Handlers compare it to react to only one pass.
        /// </summary>
        public static byte vector_number;
        /// <summary>
        /// Number of pixels to move along direction in the current pass.
        /// </summary>
        public static byte magnitude;
        /// <summary>
        /// Loop counter used by init_programs.
        /// </summary>
        public static short count;

        /// <summary>
        /// Callers treat the result as a value from 0 to upper - 1. bubble_program switches on 0 to
        /// 3 for random_gen(4), and the flying handlers use random_gen(2) == 0 as a coin toss.
        /// </summary>
        public static short random_gen(short upper)
        {
            return (short)Math.Common.Random.Next(upper);
        }

        /// <summary>
        /// Advances every creature by one frame. For each live entry it sends MOVE_MESSAGE, picks
        /// the shape and speed from the direction the handler chose, and then runs the movement
        /// passes. In each pass it scans the terrain under the proposed box and tests the box
        /// against other creatures, repeating until nothing moves the creature again, then writes
        /// the position back. Deleted entries are skipped, and a handler that deletes the mover
        /// ends its passes.
        /// </summary>
        public static void move_all_creatures()
        {
            short j;
            short creature_shape_number;
            byte creature_x_size;
            byte creature_y_size;
            byte where_delta_x;
            byte where_delta_y;
            short k;
            short creature_number;
            short pass_start_x;
            short pass_start_y;
            short creature_old_shape_number;
            short other_shape_number;
            short old_x;
            short old_y;
            short base_shape_number;
            byte saved_magnitude = 0;
            sbyte saved_direction = 0;
            short walk_frames;
            short row_stride;
            short new_speed;
            bool position_settled;
            bool pass_finished;
            bool fully_processed;

            // Walks the list from the last entry down to index 0, so the player, at index 0, is
            // moved last. Handlers such as eyebody_program rely on this order, because an entry
            // with a higher index has already moved when they run.
            for (i = (short)(Global.map.list.total_creatures - 1); i >= 0; i--)
            {
                what = Global.map.list.list[i].creature_number;
                // A negative creature_number marks a free or deleted slot, which is skipped.
                if (what >= 0)
                {
                    short other_kind;
                    short before_push_x;
                    short before_push_y;
                    creature_shape_number = Global.map.list.list[i].shape_number;
                    creature_kind = Data.creature[what].kind;
                    x = Global.map.list.list[i].x;
                    y = Global.map.list.list[i].y;
                    // Shape sizes are in units of 8 pixels, so << 3 gives the box width and
                    // height. x_end and y_end are exclusive edges, which is why the overlap tests
                    // use strict comparisons.
                    x_end = (short)(x + (Shapes.creature_shape.shape[creature_shape_number].x_size << 3));
                    y_end = (short)(y + (Shapes.creature_shape.shape[creature_shape_number].y_size << 3));

                    // Objects do no movement and only animate, in the last branch. Missiles always
                    // move, even off screen.
                    if (creature_kind == (sbyte)Cons.OBJECT_VALUE)
                    {
                        fully_processed = false;
                    }
                    else if (creature_kind == (sbyte)Cons.MISSILE_VALUE)
                    {
                        fully_processed = true;
                    }
                    else
                    {
                        // Other kinds move only while their box lies inside the screen widened by
                        // a margin: 16 pixels above and to the left, and starting less than 352
                        // pixels right of and 232 pixels below the screen origin. Example: with
                        // screen_x 0 a creature at x 340 moves, but one at x 352 does not.
                        fully_processed = ((x_end > Global.screen_x - 16) && (y_end > Global.screen_y - 16) && (x < Global.screen_x + 352) && (y < Global.screen_y + 232));
                        // Off-screen creatures still have their timers run down, so a creature
                        // stunned off screen wakes up, and its LIFE is refilled when STUN reaches
                        // 0.
                        if (!fully_processed)
                        {
                            if (Global.map.list.list[i].stats[(int)Stat.RECOVER].value > 0)
                            {
                                Global.map.list.list[i].stats[(int)Stat.RECOVER].value--;
                            }
                            if (Global.map.list.list[i].stats[(int)Stat.RELOAD].value > 0)
                            {
                                Global.map.list.list[i].stats[(int)Stat.RELOAD].value--;
                            }
                            if (Global.map.list.list[i].stats[(int)Stat.STUN].value > 0)
                            {
                                Global.map.list.list[i].stats[(int)Stat.STUN].value--;
                                if (Global.map.list.list[i].stats[(int)Stat.STUN].value == 0)
                                {
                                    Global.map.list.list[i].stats[(int)Stat.LIFE].value = Global.map.list.list[i].stats[(int)Stat.LIFE].maximum;
                                }
                            }
                        }
                    }

                    if (fully_processed)
                    {
                        // Clears the handler hints before this creature's MOVE_MESSAGE, so a flag
                        // set by one creature's handler does not carry over to the next creature.
                        dont_drop = false;
                        missile_accelerate = false;
                        teleported = false;
                        // Every creature starts on the forced pass. When no push is queued,
                        // vector_number is advanced to MOVE_VECTOR before the passes begin.
                        vector_number = (byte)Cons.FORCED_VECTOR;
                        direction = -1;
                        old_direction = Global.map.list.list[i].direction;
                        magnitude = 0;
                        // flags[(int)Flag.ATTACK] is cleared every frame, so a handler has to set it again on
                        // each frame it applies (for example while firing).
                        Global.map.list.list[i].flags[(int)Flag.ATTACK] = false;
                        if (Global.map.list.list[i].stats[(int)Stat.RECOVER].value > 0)
                        {
                            Global.map.list.list[i].stats[(int)Stat.RECOVER].value--;
                        }
                        if (Global.map.list.list[i].stats[(int)Stat.RELOAD].value > 0)
                        {
                            Global.map.list.list[i].stats[(int)Stat.RELOAD].value--;
                        }

                        // A stunned creature gets no MOVE_MESSAGE, so direction stays -1 and it
                        // stands still while STUN counts down. At 0 its LIFE is refilled to the
                        // maximum, which is how a creature recovers after damage_creature knocks
                        // it out.
                        if (Global.map.list.list[i].stats[(int)Stat.STUN].value == 0)
                        {
                            creature_programs[what]((sbyte)ProgramCons.MOVE_MESSAGE, i, -1);
                        }
                        else
                        {
                            Global.map.list.list[i].stats[(int)Stat.STUN].value--;
                            if (Global.map.list.list[i].stats[(int)Stat.STUN].value == 0)
                            {
                                Global.map.list.list[i].stats[(int)Stat.LIFE].value = Global.map.list.list[i].stats[(int)Stat.LIFE].maximum;
                            }
                        }

                        // Shapes are laid out in rows. base_shape_number is the type's first
                        // shape, row_stride (TOTALSHP) is the number of shapes in a row, and
                        // Global.dir_move of the facing selects the row. The first WALKSHP shapes
                        // of a row are walking frames, and the attack, duck and jump frames follow
                        // them.
                        base_shape_number = Data.creature[what].shape_number;
                        walk_frames = Global.map.list.list[i].stats[(int)Stat.WALKSHP].value;
                        row_stride = Global.map.list.list[i].stats[(int)Stat.TOTALSHP].value;
                        animation = Global.map.list.list[i].animation;
                        // A missile moves at its full SPEED unless its handler set
                        // missile_accelerate. In that case ACCELER grows by one each frame while
                        // the direction is unchanged and restarts at 1 after a turn. Example:
                        // SPEED 4 gives magnitudes 1, 2, 3, 4, 4 over five frames.
                        if (creature_kind == (sbyte)Cons.MISSILE_VALUE)
                        {
                            if (direction >= 0)
                            {
                                if (!missile_accelerate)
                                {
                                    magnitude = (byte)(Global.map.list.list[i].stats[(int)Stat.SPEED].value);
                                }
                                else
                                {
                                    if (direction == old_direction)
                                    {
                                        if (Global.map.list.list[i].stats[(int)Stat.ACCELER].value < Global.map.list.list[i].stats[(int)Stat.SPEED].value)
                                        {
                                            Global.map.list.list[i].stats[(int)Stat.ACCELER].value++;
                                        }
                                    }
                                    else
                                    {
                                        Global.map.list.list[i].stats[(int)Stat.ACCELER].value = 1;
                                    }
                                    magnitude = (byte)(Global.map.list.list[i].stats[(int)Stat.ACCELER].value);
                                }
                            }
                            else
                            {
                                // With no direction the missile rests for this frame and loses its
                                // built-up speed.
                                Global.map.list.list[i].stats[(int)Stat.ACCELER].value = 0;
                                magnitude = 0;
                            }

                            // Missile frames loop from 0 to row_stride-1, so the frame count is also
                            // the row stride. Example: with row_stride 4 and dir_move 1,
                            // the shape is the base + 4 + frame.
                            animation++;
                            if (animation >= row_stride)
                            {
                                animation = 0;
                            }
                            Global.map.list.list[i].animation = (sbyte)(animation);

                            if (direction >= 0)
                            {
                                Global.map.list.list[i].shape_number = (short)(base_shape_number + (row_stride * Global.dir_move[direction]) + animation);
                            }
                            else
                            {
                                // With no direction the shape keeps the row of the last facing.
                                Global.map.list.list[i].shape_number = (short)(base_shape_number + (row_stride * Global.dir_move[old_direction]) + animation);
                            }
                        }
                        else if (Global.map.list.list[i].flags[(int)Flag.ATTACK])
                        {
                            Global.map.list.list[i].animation = (sbyte)(walk_frames >> 1);
                            Global.map.list.list[i].shape_number = (short)(base_shape_number + walk_frames + (row_stride * Global.dir_move[old_direction]));
                            if (direction >= 0)
                            {
                                if ((Global.dir_move[old_direction] != Global.dir_move[direction]) || ((Global.map.list.list[i].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[i].stats[(int)Stat.JMPFORCE].value == 0)))
                                {
                                    new_speed = 0;
                                }
                                else
                                {
                                    new_speed = Global.map.list.list[i].stats[(int)Stat.ACCELER].value;
                                    new_speed++;
                                    if (new_speed > Global.map.list.list[i].stats[(int)Stat.SPEED].value)
                                    {
                                        new_speed = Global.map.list.list[i].stats[(int)Stat.SPEED].value;
                                    }
                                }
                                Global.map.list.list[i].stats[(int)Stat.ACCELER].value = new_speed;
                                magnitude = (byte)(new_speed);
                            }
                        }
                        else if (Global.map.list.list[i].flags[(int)Flag.DUCK])
                        {
                            Global.map.list.list[i].animation = (sbyte)(walk_frames >> 1);
                            if (Global.map.list.list[i].flags[(int)Flag.CANATTCK])
                            {
                                Global.map.list.list[i].shape_number = (short)(base_shape_number + walk_frames + 1 + (row_stride * Global.dir_move[old_direction]));
                            }
                            else
                            {
                                Global.map.list.list[i].shape_number = (short)(base_shape_number + walk_frames + (row_stride * Global.dir_move[old_direction]));
                            }
                        }
                        else if (direction >= 0)
                        {
                            // Turning to the other row costs one frame: speed drops to 0,
                            // magnitude stays 0, and the middle frame of the walk cycle is shown
                            // facing the new way.
                            if (Global.dir_move[old_direction] != Global.dir_move[direction])
                            {
                                Global.map.list.list[i].stats[(int)Stat.ACCELER].value = 0;
                                Global.map.list.list[i].animation = (sbyte)(walk_frames >> 1);
                                Global.map.list.list[i].shape_number = (short)(base_shape_number + (walk_frames >> 1) + (row_stride * Global.dir_move[direction]));
                            }
                            else
                            {
                                // Walking on in the same row: ACCELER rises by one per frame up to
                                // SPEED and becomes this frame's magnitude. Example: SPEED 3 gives
                                // 1, 2, 3, 3.
                                new_speed = Global.map.list.list[i].stats[(int)Stat.ACCELER].value;
                                new_speed++;
                                if (new_speed > Global.map.list.list[i].stats[(int)Stat.SPEED].value)
                                {
                                    new_speed = Global.map.list.list[i].stats[(int)Stat.SPEED].value;
                                }
                                Global.map.list.list[i].stats[(int)Stat.ACCELER].value = new_speed;
                                magnitude = (byte)(new_speed);
                                // The walk cycle plays forward and then backward without repeating
                                // the end frames. Example: with 4 walking frames the sequence is
                                // 0, 1, 2, 3, 2, 1, 0, 1, 2.
                                if (Global.map.list.list[i].animation_forward)
                                {
                                    animation++;
                                    if (animation >= walk_frames)
                                    {
                                        Global.map.list.list[i].animation_forward = false;
                                        animation = (short)(walk_frames - 2);
                                    }
                                }
                                else
                                {
                                    animation--;
                                    if (animation < 0)
                                    {
                                        Global.map.list.list[i].animation_forward = true;
                                        animation = 1;
                                    }
                                }
                                Global.map.list.list[i].shape_number = (short)(base_shape_number + (row_stride * Global.dir_move[direction]) + animation);
                                Global.map.list.list[i].animation = ((sbyte)(animation));
                            }
                        }
                        else
                        {
                            // Standing still: speed is lost and the middle walk frame is shown,
                            // facing the last direction.
                            Global.map.list.list[i].stats[(int)Stat.ACCELER].value = 0;
                            Global.map.list.list[i].shape_number = (short)(base_shape_number + (walk_frames >> 1) + (row_stride * Global.dir_move[old_direction]));
                        }

                        // Only a real choice of direction is stored, so a creature that stops
                        // keeps facing the way it last moved.
                        if (direction >= 0)
                        {
                            Global.map.list.list[i].direction = direction;
                            old_direction = direction;
                        }

                        // The forced pass runs when a push is queued in forced_direction and
                        // forced_magnitude, such as a ride, a squid's pull or the player's duck.
                        // It also runs for a missile-kind mover whose LIFE is still within one of
                        // its maximum. forced_magnitude is zeroed here, so a queued push lasts for
                        // a single frame.
                        if (((Global.map.list.list[i].forced_direction >= 0) && (Global.map.list.list[i].forced_magnitude > 0)) || ((creature_kind == (sbyte)Cons.MISSILE_VALUE) && (Global.map.list.list[i].stats[(int)Stat.LIFE].value >= Global.map.list.list[i].stats[(int)Stat.LIFE].maximum - 1)))
                        {
                            // The creature's own choice is saved here and restored after the
                            // forced pass.
                            saved_direction = direction;
                            saved_magnitude = magnitude;
                            direction = Global.map.list.list[i].forced_direction;
                            magnitude = (byte)(Global.map.list.list[i].forced_magnitude);
                            Global.map.list.list[i].forced_magnitude = 0;
                        }
                        else
                        {
                            // Nothing is forced, so the passes start with the move pass.
                            vector_number++;
                        }

                        // Reset once per frame. The creature-collision loop sets it whenever it
                        // tests the mover against a relevant creature, and a COLLISION_MESSAGE
                        // handler can clear it again.
                        collision_dont_go_past_old_xy = false;

                        // One iteration per pass. The loop leaves through break when no further
                        // pass is pending, or ends when a handler has deleted the mover
                        // (creature_number -1).
                        do
                        {
                            // Each pass starts from the position that the previous pass wrote
                            // back.
                            pass_start_x = Global.map.list.list[i].x;
                            pass_start_y = Global.map.list.list[i].y;

                            if (direction >= 0)
                            {
                                x = (short)(pass_start_x + (Global.dir_x[direction] * magnitude));
                                y = (short)(pass_start_y + (Global.dir_y[direction] * magnitude));
                            }
                            else
                            {
                                x = pass_start_x;
                                y = pass_start_y;
                            }
                            // The shape, and with it the box size, is read after the animation
                            // step above, so the collision tests use this frame's shape.
                            creature_old_shape_number = Global.map.list.list[i].shape_number;
                            creature_x_size = Shapes.creature_shape.shape[creature_old_shape_number].x_size;
                            creature_y_size = Shapes.creature_shape.shape[creature_old_shape_number].y_size;
                            pass_finished = false;
                            // Repeats until the creature-collision step no longer moves the mover.
                            // Each time it does move the mover, the terrain under the new position
                            // is checked again.
                            do
                            {
                                position_settled = true;
                                // Repeats the terrain scan while a terrain handler reports
                                // pushed_back, because the handler has already changed x and y and
                                // the new box may cover different tiles.
                                do
                                {
                                    old_x_end = (short)(pass_start_x + (creature_x_size << 3));
                                    old_y_end = (short)(pass_start_y + (creature_y_size << 3));
                                    x_end = (short)(x + (creature_x_size << 3));
                                    y_end = (short)(y + (creature_y_size << 3));
                                    // where_delta_x is how many tiles beyond the first one the box
                                    // reaches; tiles are 16 pixels and sizes are in 8-pixel units.
                                    // Odd size 3 (24 pixels): at x & 15 = 8 it ends on a tile edge
                                    // and spans 2 tiles (delta 1); at 9 it spans 3 tiles (delta
                                    // 2). Even size 2 (16 pixels): aligned it spans 1 tile (delta
                                    // 0), otherwise 2 tiles (delta 1).
                                    if ((creature_x_size & 1) == 1)
                                    {
                                        if ((x & 15) > 8)
                                        {
                                            where_delta_x = (byte)((creature_x_size >> 1) + 1);
                                        }
                                        else
                                        {
                                            where_delta_x = (byte)(creature_x_size >> 1);
                                        }
                                    }
                                    else
                                    {
                                        if ((x & 15) > 0)
                                        {
                                            where_delta_x = (byte)(creature_x_size >> 1);
                                        }
                                        else
                                        {
                                            where_delta_x = (byte)((creature_x_size >> 1) - 1);
                                        }
                                    }
                                    // The vertical span follows the same rule.
                                    if ((creature_y_size & 1) == 1)
                                    {
                                        if ((y & 15) > 8)
                                        {
                                            where_delta_y = (byte)((creature_y_size >> 1) + 1);
                                        }
                                        else
                                        {
                                            where_delta_y = (byte)(creature_y_size >> 1);
                                        }
                                    }
                                    else
                                    {
                                        if ((y & 15) > 0)
                                        {
                                            where_delta_y = (byte)(creature_y_size >> 1);
                                        }
                                        else
                                        {
                                            where_delta_y = (byte)((creature_y_size >> 1) - 1);
                                        }
                                    }
                                    // Cleared before the scan; a terrain handler sets it after
                                    // moving the box.
                                    pushed_back = false;
                                    where_x = (short)(x >> 4);
                                    where_y = (short)(y >> 4);
                                    where_x_end = (short)(where_x + where_delta_x);
                                    where_y_end = (short)(where_y + where_delta_y);
                                    // Both corners are clamped into the map, so a box that is
                                    // partly outside the map checks only the edge tiles instead of
                                    // indexing past the grid.
                                    if (where_x < 0)
                                    {
                                        where_x = 0;
                                    }
                                    if (where_y < 0)
                                    {
                                        where_y = 0;
                                    }
                                    if (where_x > Global.map.x_size - 1)
                                    {
                                        where_x = (short)(Global.map.x_size - 1);
                                    }
                                    if (where_y > Global.map.y_size - 1)
                                    {
                                        where_y = (short)(Global.map.y_size - 1);
                                    }
                                    if (where_x_end < 0)
                                    {
                                        where_x_end = 0;
                                    }
                                    if (where_y_end < 0)
                                    {
                                        where_y_end = 0;
                                    }
                                    if (where_x_end > Global.map.x_size - 1)
                                    {
                                        where_x_end = (short)(Global.map.x_size - 1);
                                    }
                                    if (where_y_end > Global.map.y_size - 1)
                                    {
                                        where_y_end = (short)(Global.map.y_size - 1);
                                    }

                                    // Starts one below, so the pre-increments in the loops visit
                                    // where_x and where_y first. The same lowered values are used
                                    // later by the loop that sends message 1.
                                    where_x--;
                                    where_y--;
                                    terrain_x = where_x;
                                    do
                                    {
                                        terrain_x++;
                                        terrain_y = where_y;
                                        do
                                        {
                                            terrain_y++;
                                            // Message 0 asks the tile whether it blocks the box at
                                            // x, y. Both loops stop at the first tile that pushes
                                            // back, and the surrounding do-while then rescans from
                                            // the adjusted position.
                                            terrain_programs[Global.map.grid[terrain_x, terrain_y]](0, i);
                                        } while ((terrain_y < where_y_end) && (!pushed_back));
                                    } while ((terrain_x < where_x_end) && (!pushed_back));
                                    // pass_finished records that terrain blocked this pass.
                                    // It later triggers message 2.
                                    if (pushed_back)
                                    {
                                        pass_finished = true;
                                    }
                                } while (pushed_back);

                                // Tests the mover against every other live entry, but only for the
                                // pairs that matter: any pair with the player (index 0) on either
                                // side, and missiles against creatures. Other pairs, such as two
                                // enemies, pass through each other.
                                for (j = 0; j < Global.map.list.total_creatures; j++)
                                {
                                    creature_number = Global.map.list.list[j].creature_number;
                                    other_kind = 0;
                                    if (creature_number >= 0)
                                    {
                                        other_kind = Data.creature[creature_number].kind;
                                    }
                                    if ((i != j) && (creature_number >= 0))
                                    {
                                        if ((i == 0) || (j == 0) || ((creature_kind == (sbyte)Cons.MISSILE_VALUE) && (other_kind == (sbyte)Cons.CREATURE_VALUE)) || ((creature_kind == (sbyte)Cons.CREATURE_VALUE) && (other_kind == (sbyte)Cons.MISSILE_VALUE)))
                                        {
                                            collision_dont_go_past_old_xy = true;
                                            creature_x = Global.map.list.list[j].x;
                                            creature_y = Global.map.list.list[j].y;
                                            other_shape_number = Global.map.list.list[j].shape_number;
                                            // A cheap box overlap test comes first; only
                                            // overlapping boxes go on to the shape-level test.
                                            if ((x_end > creature_x) && (y_end > creature_y) && (x < creature_x + (Shapes.creature_shape.shape[other_shape_number].x_size << 3)) && (y < creature_y + (Shapes.creature_shape.shape[other_shape_number].y_size << 3)))
                                            {
                                                // The three put_ calls set up the two shapes at
                                                // their relative offset, with the other shape placed
                                                // creature_x - x and creature_y - y away.
                                                // get_image_collision then checks that same offset,
                                                // so boxes that overlap only where the shapes are
                                                // empty do not count as a hit.
                                                Shapes.creature_shape.shape[creature_old_shape_number].put_white(22, 120);
                                                Shapes.creature_shape.shape[other_shape_number].put_shadow((ushort)(176 + creature_x - x), (ushort)(120 + creature_y - y));
                                                Shapes.creature_shape.shape[creature_old_shape_number].put_shadow_or(22, 120);
                                                if (Shapes.creature_shape.shape[creature_old_shape_number].get_image_collision(Shapes.creature_shape.shape[other_shape_number], (short)(creature_x - x), (short)(creature_y - y)))
                                                {
                                                    pushed_back = false;
                                                    // The mover's stored position is set to the proposed
                                                    // one while both handlers run, so they see where it
                                                    // is trying to go. It is put back afterwards because
                                                    // the pass has not settled yet.
                                                    old_x = Global.map.list.list[i].x;
                                                    old_y = Global.map.list.list[i].y;
                                                    Global.map.list.list[i].x = x;
                                                    Global.map.list.list[i].y = y;
                                                    // Both sides are told about the contact: the mover
                                                    // with it = j, then the other entry with it = i. The
                                                    // second call is skipped if the first one deleted
                                                    // the other entry.
                                                    creature_programs[what]((sbyte)ProgramCons.COLLISION_MESSAGE, i, j);
                                                    if (Global.map.list.list[j].creature_number >= 0)
                                                    {
                                                        creature_programs[Global.map.list.list[j].creature_number]((sbyte)ProgramCons.COLLISION_MESSAGE, j, i);
                                                    }
                                                    Global.map.list.list[i].x = old_x;
                                                    Global.map.list.list[i].y = old_y;
                                                    // A handler that sets pushed_back makes the other
                                                    // creature solid. During the move pass the mover
                                                    // also loses its built-up speed.
                                                    if (pushed_back)
                                                    {
                                                        if (vector_number == (byte)Cons.MOVE_VECTOR)
                                                        {
                                                            Global.map.list.list[i].stats[(int)Stat.ACCELER].value = 0;
                                                        }
                                                        // Steps the mover back against its direction, one
                                                        // dir_x and dir_y step at a time, until the shapes
                                                        // stop touching. While collision_dont_go_past_old_xy
                                                        // is true it stops at the start of the pass. A
                                                        // handler that cleared it lets a creature landing on
                                                        // a moving one be lifted further, above the other
                                                        // creature.
                                                        if (direction >= 0)
                                                        {
                                                            before_push_x = x;
                                                            before_push_y = y;
                                                            do
                                                            {
                                                                if ((x != pass_start_x) || (y != pass_start_y) || !collision_dont_go_past_old_xy)
                                                                {
                                                                    x -= Global.dir_x[direction];
                                                                    x_end -= Global.dir_x[direction];
                                                                    y -= Global.dir_y[direction];
                                                                    y_end -= Global.dir_y[direction];
                                                                    Shapes.creature_shape.shape[creature_old_shape_number].put_white(22, 120);
                                                                    Shapes.creature_shape.shape[other_shape_number].put_shadow((ushort)(176 + creature_x - x), (ushort)(120 + creature_y - y));
                                                                    Shapes.creature_shape.shape[creature_old_shape_number].put_shadow_or(22, 120);
                                                                }
                                                            } while (Shapes.creature_shape.shape[creature_old_shape_number].get_image_collision(Shapes.creature_shape.shape[other_shape_number], (short)(creature_x - x), (short)(creature_y - y)) && ((x != pass_start_x) || (y != pass_start_y) || (!collision_dont_go_past_old_xy)));

                                                            // If the step-back moved the mover, the outer loop
                                                            // runs again to check the terrain at the new
                                                            // position.
                                                            if ((x != before_push_x) || (y != before_push_y))
                                                            {
                                                                position_settled = false;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // When terrain blocked the box, the move pass also resets the
                                // speed, and the mover's handler is told through
                                // PUSHED_BACK_MESSAGE; walkers use this to turn around. The
                                // message is sent on every settling round of the pass in which the
                                // block happened.
                                if (pass_finished)
                                {
                                    if (vector_number == (byte)Cons.MOVE_VECTOR)
                                    {
                                        Global.map.list.list[i].stats[(int)Stat.ACCELER].value = 0;
                                    }
                                    creature_programs[what]((sbyte)ProgramCons.PUSHED_BACK_MESSAGE, i, -1);
                                }
                            } while (!position_settled);


                            // Once the position has settled, every covered tile gets message 1, so
                            // pickups, water, spikes, switches and missile impacts can act. The
                            // span comes from the last scan, which means the settled position.
                            for (terrain_x = (short)(where_x + 1); terrain_x <= where_x_end; terrain_x++)
                            {
                                for (terrain_y = (short)(where_y + 1); terrain_y <= where_y_end; terrain_y++)
                                {
                                    terrain_programs[Global.map.grid[terrain_x, terrain_y]](1, i);
                                }
                            }

                            // A handler that teleported the mover overrides the settled position,
                            // and no terrain is checked at the destination in this pass.
                            if (teleported)
                            {
                                x = teleport_x;
                                y = teleport_y;
                            }

                            // The pass is written back. pass_finished now means that no further
                            // pass is needed, and the checks below clear it when another pass must
                            // run.
                            Global.map.list.list[i].x = x;
                            Global.map.list.list[i].y = y;
                            pass_finished = true;

                            // After the forced pass, the creature's own direction and magnitude
                            // come back and the move pass runs next.
                            if (vector_number == (byte)Cons.FORCED_VECTOR)
                            {
                                vector_number++;
                                direction = saved_direction;
                                magnitude = saved_magnitude;
                                pass_finished = false;
                            }

                            // After the move pass, a creature that is not a missile and did not
                            // set dont_drop gets a gravity pass. This branch needs pass_finished
                            // to be true, so straight after the forced pass it is skipped until
                            // the move pass has run.
                            if (vector_number == (byte)Cons.MOVE_VECTOR)
                            {
                                if ((pass_finished) && (creature_kind != (sbyte)Cons.MISSILE_VALUE) && (!dont_drop))
                                {
                                    vector_number++;
                                    direction = (sbyte)Cons.DOWN;
                                    // GRAVITY is the downward pull and grows on each airborne
                                    // frame: 0 becomes 1, and after that it rises by GRAVITY_DELTA
                                    // up to GRAVITY_MAXIMUM. A landing resets it to 0 further
                                    // down.
                                    j = Global.map.list.list[i].stats[(int)Stat.GRAVITY].value;

                                    if (j == 0)
                                    {
                                        j = 1;
                                        Global.map.list.list[i].stats[(int)Stat.GRAVITY].value = 1;
                                    }
                                    else
                                    {
                                        j += (short)Cons.GRAVITY_DELTA;
                                        if (j > (short)Cons.GRAVITY_MAXIMUM)
                                        {
                                            j = (short)Cons.GRAVITY_MAXIMUM;
                                        }
                                        Global.map.list.list[i].stats[(int)Stat.GRAVITY].value = j;
                                    }

                                    // The vertical move is the difference between jump force and
                                    // pull. Example: JMPFORCE 10 with GRAVITY 3 rises 7 pixels;
                                    // JMPFORCE 0 with GRAVITY 5 falls 5, and a fall is capped at
                                    // DROP_MAXIMUM.
                                    k = Global.map.list.list[i].stats[(int)Stat.JMPFORCE].value;
                                    if (k >= j)
                                    {
                                        // During the first airborne frame of a jump start
                                        // (flags[(int)Flag.DUCK]) the vertical pass moves by 0.
                                        if (Global.map.list.list[i].flags[(int)Flag.DUCK])
                                        {
                                            magnitude = 0;
                                        }
                                        else
                                        {
                                            magnitude = (byte)(k - j);
                                            direction = (sbyte)Cons.UP;
                                        }
                                    }
                                    else
                                    {
                                        magnitude = (byte)(j - k);
                                        if (magnitude > (byte)Cons.DROP_MAXIMUM)
                                        {
                                            magnitude = (byte)Cons.DROP_MAXIMUM;
                                        }
                                    }

                                    pass_finished = false;
                                }
                            }

                            if (vector_number == (byte)Cons.GRAVITY_VECTOR)
                            {
                                if (pass_finished)
                                {
                                    // The creature was rising (blocked or not), or fell the full
                                    // distance, so it is still in the air.
                                    if ((direction == (sbyte)Cons.UP) || (y - pass_start_y == magnitude))
                                    {
                                        // Rising but moving less than asked means the creature's
                                        // head hit something. JUMP 2 then stops player_program
                                        // from adding more jump force.
                                        if ((direction == (sbyte)Cons.UP) && (pass_start_y - y != magnitude))
                                        {
                                            Global.map.list.list[i].stats[(int)Stat.JUMP].value = 2;
                                        }

                                        // The take-off frame, with DUCK set and magnitude 0, only
                                        // clears DUCK and keeps the current shape.
                                        if ((Global.map.list.list[i].flags[(int)Flag.DUCK]) && (magnitude == 0))
                                        {
                                            Global.map.list.list[i].flags[(int)Flag.DUCK] = false;
                                        }
                                        else
                                        {
                                            Global.map.list.list[i].flags[(int)Flag.DUCK] = false;

                                            // flags[(int)Flag.CANJUMP] selects the in-air frames: +3 while firing,
                                            // +2 with flags[(int)Flag.CANATTCK], and +1 otherwise, just past the
                                            // walk cycle.
                                            if (Global.map.list.list[i].flags[(int)Flag.CANJUMP])
                                            {
                                                if (Global.map.list.list[i].flags[(int)Flag.ATTACK])
                                                {
                                                    Global.map.list.list[i].shape_number = (short)(base_shape_number + Global.map.list.list[i].stats[(int)Stat.WALKSHP].value + 3 + (Global.map.list.list[i].stats[(int)Stat.TOTALSHP].value * Global.dir_move[old_direction]));
                                                }
                                                else if (Global.map.list.list[i].flags[(int)Flag.CANATTCK])
                                                {
                                                    Global.map.list.list[i].shape_number = (short)(base_shape_number + Global.map.list.list[i].stats[(int)Stat.WALKSHP].value + 2 + (Global.map.list.list[i].stats[(int)Stat.TOTALSHP].value * Global.dir_move[old_direction]));
                                                }
                                                else
                                                {
                                                    Global.map.list.list[i].shape_number = (short)(base_shape_number + Global.map.list.list[i].stats[(int)Stat.WALKSHP].value + 1 + (Global.map.list.list[i].stats[(int)Stat.TOTALSHP].value * Global.dir_move[old_direction]));
                                                }
                                            }
                                            else if (!Global.map.list.list[i].flags[(int)Flag.ATTACK])
                                            {
                                                // With no separate jump frames, an airborne creature
                                                // that is not firing shows the middle walk frame; a
                                                // firing one keeps the attack frame chosen earlier.
                                                Global.map.list.list[i].shape_number = (short)(base_shape_number + (Global.map.list.list[i].stats[(int)Stat.WALKSHP].value >> 1) + (Global.map.list.list[i].stats[(int)Stat.TOTALSHP].value * Global.dir_move[old_direction]));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The fall was cut short, so the creature has landed. If
                                        // it ended higher than it started, a handler such as a
                                        // slope or platform lifted it, and JMPFORCE is left as it
                                        // is. Otherwise jump force, pull and jump state are all
                                        // cleared.
                                        if (y - pass_start_y < 0)
                                        {
                                            Global.map.list.list[i].flags[(int)Flag.DUCK] = false;
                                            Global.map.list.list[i].stats[(int)Stat.JUMP].value = 0;
                                            Global.map.list.list[i].stats[(int)Stat.GRAVITY].value = 0;
                                        }
                                        else
                                        {
                                            Global.map.list.list[i].stats[(int)Stat.JMPFORCE].value = 0;
                                            Global.map.list.list[i].stats[(int)Stat.GRAVITY].value = 0;
                                            Global.map.list.list[i].stats[(int)Stat.JUMP].value = 0;
                                            Global.map.list.list[i].flags[(int)Flag.DUCK] = false;
                                        }
                                    }

                                    // FALL_MESSAGE is sent whenever the gravity pass moved the
                                    // creature down, whether it is still falling or has just
                                    // landed. elf_program uses it to turn walkers back from an
                                    // edge.
                                    if ((pass_start_y < y) && (vector_number == (byte)Cons.GRAVITY_VECTOR))
                                    {
                                        creature_programs[what]((sbyte)ProgramCons.FALL_MESSAGE, i, -1);
                                    }
                                }
                            }

                            // Leaves the pass loop once no further pass is pending.
                            if (pass_finished)
                            {
                                break;
                            }

                        } while (Global.map.list.list[i].creature_number != -1);
                    }
                    else if (creature_kind == (sbyte)Cons.OBJECT_VALUE)
                    {
                        // Objects cycle through all TOTALSHP shapes from the type's base shape and
                        // then get MOVE_MESSAGE with animation already advanced. They never move,
                        // but they are still tested as the other side when the player moves into
                        // them.
                        animation = Global.map.list.list[i].animation;
                        animation++;
                        if (animation >= Global.map.list.list[i].stats[(int)Stat.TOTALSHP].value)
                        {
                            animation = 0;
                        }
                        Global.map.list.list[i].animation = (sbyte)(animation);
                        Global.map.list.list[i].shape_number = (short)(Data.creature[Global.map.list.list[i].creature_number].shape_number + animation);
                        creature_programs[what]((sbyte)ProgramCons.MOVE_MESSAGE, i, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Adds score_delta to the player's score and plays a sound. SCORE.value holds the part
        /// below WRAP_AROUND_SCORE, and SCORE.maximum counts how many times the value has wrapped.
        /// Once maximum reaches MAX_MAX_SCORE, a further wrap pins value at 19999 instead. The new
        /// value is also passed to Global.SetPresence.
        /// </summary>
        public static void add_score(long score_delta)
        {
            Global.sound_list.play((short)Sound.PICKUP);
            // The sum is worked out in a long, so it cannot overflow the short stat before the
            // wrap check. Example with a threshold T: a value of T - 10 plus 25 gives T + 15, so
            // maximum goes up by one and value becomes 15. Only one threshold is taken off per
            // call.
            long score = Global.map.list.list[0].stats[(int)Stat.SCORE].value;
            score += score_delta;
            if (score >= (int)Cons.WRAP_AROUND_SCORE)
            {
                if (Global.map.list.list[0].stats[(int)Stat.SCORE].maximum < (short)Cons.MAX_MAX_SCORE)
                {
                    Global.map.list.list[0].stats[(int)Stat.SCORE].maximum++;
                    score -= (int)Cons.WRAP_AROUND_SCORE;
                    Global.map.list.list[0].stats[(int)Stat.SCORE].value = (short)score;
                }
                else
                {
                    Global.map.list.list[0].stats[(int)Stat.SCORE].value = 19999;
                }
            }
            else
            {
                Global.map.list.list[0].stats[(int)Stat.SCORE].value = (short)score;
            }

            Global.SetPresence((Microsoft.Xna.Framework.GamerServices.GamerPresenceMode)26, Global.map.list.list[0].stats[(int)Stat.SCORE].value);
        }

        /// <summary>
        /// Applies damage to the player at list index 0. something_damage_player and
        /// creature_damage_player call it only while RECOVER is 0, and it then refills RECOVER.
        /// This gives a window during which those callers do nothing, while callers that use it
        /// directly, such as poison_program, still hurt the player.
        /// </summary>
        public static void damage_player(short damage)
        {
            // KNIGHT is the armoured player. Hits of 2 or more are reduced by 1, and
            // single-point hits only land every other time (stat 9 delta counts them).
            if (Global.map.list.list[0].creature_number == (short)Creature.KNIGHT)
            {
                if (damage > 1)
                {
                    damage--;
                }
                else
                {
                    Global.map.list.list[0].stats[(int)Stat.LIFE].delta++;
                    if (Global.map.list.list[0].stats[(int)Stat.LIFE].delta > 1)
                    {
                        Global.map.list.list[0].stats[(int)Stat.LIFE].delta = 0;
                        damage = 0;
                    }
                }
            }

            // A dead player, or the title page, takes no damage. RECOVER is refilled even when the
            // KNIGHT rule has reduced the damage to 0. Example: at player_level 2 the window is
            // twice RECOVER_TIME.
            if ((Global.map.list.list[0].stats[(int)Stat.LIFE].value > 0) && (!Global.title_page))
            {
                Global.map.list.list[0].stats[(int)Stat.RECOVER].value = (short)((int)Cons.RECOVER_TIME * Global.player_level);
                if (damage > 0)
                {
                    if (Global.options.joystick_on)
                    {
                        // Rumble is used only with the joystick on, and the strength is written
                        // while holding the lock on ElflandReloaded.Instance.Input.
                        lock (ElflandReloaded.Instance.Input)
                        {
                            Global.vibration = 0.5f;
                        }
                    }

                    // ELFITA gets the same hurt sound at a raised pitch.
                    if (Global.player_kind == (short)Creature.ELFITA)
                    {
                        Global.sound_list.play_with_pitch((short)Sound.OUCH, 3.0f);
                    }
                    else
                    {
                        Global.sound_list.play_with_pitch((short)Sound.OUCH, 0.0f);
                    }

                    Global.map.list.list[0].stats[(int)Stat.LIFE].value -= damage;

                    // A REDBANG is spawned at the player's position, 4 pixels lower.
                    Global.map.list.add_generic((byte)Creature.REDBANG, (ushort)(Global.map.list.list[0].x), (ushort)(Global.map.list.list[0].y + 4));

                    // In cheat mode the player is left at 1 health. Otherwise the player turns
                    // into DEATH, whose handler is death_program.
                    if (Global.map.list.list[0].stats[(int)Stat.LIFE].value <= 0)
                    {
                        if (Global.cheat_mode)
                        {
                            Global.map.list.list[0].stats[(int)Stat.LIFE].value = 1;
                        }
                        else
                        {
                            Global.sound_list.play((short)Sound.SMOKE);
                            Global.map.list.list[0].stats[(int)Stat.LIFE].value = 0;
                            Global.map.list.list[0].creature_number = (short)Creature.DEATH;
                            Global.map.list.list[0].animation = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Damages list entry it if its type is of CREATURE_VALUE kind; other kinds ignore hits. x
        /// and y give the point of impact, which places the explosion. A creature brought to 0 or
        /// below is not removed: it is stunned for STUN_TIME * player_level frames, during which
        /// move_all_creatures sends it no MOVE_MESSAGE, and its LIFE is refilled afterwards.
        /// </summary>
        public static void damage_creature(short x, short y, short it, short damage)
        {
            if (Data.creature[Global.map.list.list[it].creature_number].kind == (sbyte)Cons.CREATURE_VALUE)
            {
                Global.map.list.list[it].stats[(int)Stat.LIFE].value -= damage;
                if (Global.map.list.list[it].stats[(int)Stat.LIFE].value <= 0)
                {
                    // Score, explosion, sound and STUN_MESSAGE come only with the hit that knocks
                    // the creature out. Hitting a creature that is already stunned just restarts
                    // its stun timer.
                    if (Global.map.list.list[it].stats[(int)Stat.STUN].value == 0)
                    {
                        add_score(Global.map.list.list[it].stats[(int)Stat.SCORE].value);
                        Global.map.list.add_generic((byte)Creature.BIGBANG, (ushort)(x - (int)Cons.BIGBANG_DELTA), (ushort)(y - (int)Cons.BIGBANG_DELTA));
                        Global.sound_list.play((short)Sound.EXPLOSIO);
                        creature_programs[Global.map.list.list[it].creature_number]((sbyte)ProgramCons.STUN_MESSAGE, it, -1);
                    }
                    Global.map.list.list[it].stats[(int)Stat.LIFE].value = 0;
                    Global.map.list.list[it].stats[(int)Stat.STUN].value = (short)((int)Cons.STUN_TIME * Global.player_level);
                }
            }
        }

        /// <summary>
        /// Damage from hazards and enemy missiles; it is ignored while the player's RECOVER window
        /// is running.
        /// </summary>
        public static void something_damage_player(short damage)
        {
            if (Global.map.list.list[0].stats[(int)Stat.RECOVER].value == 0)
            {
                damage_player(damage);
            }
        }

        /// <summary>
        /// Contact damage from creature you. A stunned creature does no harm, and the amount dealt
        /// is that creature's WEAPON stat.
        /// </summary>
        public static void creature_damage_player(short you)
        {
            if ((Global.map.list.list[you].stats[(int)Stat.STUN].value == 0) && (Global.map.list.list[0].stats[(int)Stat.RECOVER].value == 0))
            {
                damage_player(Global.map.list.list[you].stats[(int)Stat.WEAPON].value);
            }
        }

        /// <summary>
        /// Limits how often a creature's sound plays, using BEHAVIOR.delta as a counter: the sound
        /// plays when the counter is 0, then the counter counts up and wraps at sound_wait.
        /// Example: sound_wait 16 plays once every 16 calls. Callers call it only on one animation
        /// frame, so the real gap is longer.
        /// </summary>
        public static void play_creature_sound(byte sound_number, short you, short sound_wait)
        {
            if (Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].delta == 0)
            {
                Global.sound_list.play(sound_number);
            }

            Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].delta++;
            if (Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].delta >= sound_wait)
            {
                Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].delta = 0;
            }
        }

        /// <summary>
        /// Returns the direction that takes the box at (x, y), sized delta_x by delta_y, toward the
        /// box at (x2, y2), sized delta_x2 by delta_y2, as one of the eight Cons directions. It
        /// returns -1 when the boxes overlap or touch on both axes.
        /// </summary>
        public static sbyte find_direction(short x, short y, short delta_x, short delta_y, short x2, short y2, short delta_x2, short delta_y2)
        {
            sbyte result = 0;

            sbyte xResult;
            // xResult -1 means the first box ends left of the second, so the result heads right; 1
            // heads left. Example: x 100 with delta_x 16 against x2 200 gives 116 < 200, so
            // xResult is -1; with overlapping y ranges yResult is 0 and the result is RIGHT.
            if (x + delta_x < x2)
            {
                xResult = -1;
            }
            else if (x2 + delta_x2 < x)
            {
                xResult = 1;
            }
            else
            {
                xResult = 0;
            }

            sbyte yResult;
            // Likewise, yResult -1 means the first box is above the second, which gives a downward
            // component.
            if (y + delta_y < y2)
            {
                yResult = -1;
            }
            else if (y2 + delta_y2 < y)
            {
                yResult = 1;
            }
            else
            {
                yResult = 0;
            }
            switch (xResult)
            {
                case -1:
                    switch (yResult)
                    {
                        case -1:
                            result = (sbyte)Cons.DOWN_RIGHT;
                            break;
                        case 0:
                            result = (sbyte)Cons.RIGHT;
                            break;
                        case 1:
                            result = (sbyte)Cons.UP_RIGHT;
                            break;
                    }
                    break;
                case 1:
                    switch (yResult)
                    {
                        case -1:
                            result = (sbyte)Cons.DOWN_LEFT;
                            break;
                        case 0:
                            result = (sbyte)Cons.LEFT;
                            break;
                        case 1:
                            result = (sbyte)Cons.UP_LEFT;
                            break;
                    }
                    break;
                default:
                    switch (yResult)
                    {
                        case -1:
                            result = (sbyte)Cons.DOWN;
                            break;
                        case 0:
                            result = -1;
                            break;
                        case 1:
                            result = (sbyte)Cons.UP;
                            break;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Cheat helper: makes sure the player carries at least one of weapon_type. The item's LIFE
        /// is its count; a missing item is created with a count of 1, and a count below 1 is raised
        /// to 1.
        /// </summary>
        public static void cheat_mode_add_weapon(short weapon_type)
        {
            creature_list_node_object p = Global.map.list.list[0].search(weapon_type);
            if (p == null)
            {
                p = new creature_list_node_object();
                if (p == null)
                {
                    Global.error.init("Error: Not enough memory for new object");
                    HaltHelp.restore_halt();
                    return;
                }
                // The new item is set up and handed to the player's entry through get.
                p.init(weapon_type, -1, -1);
                p.stats[(int)Stat.LIFE].value = 1;
                Global.map.list.list[0].get(p);
            }
            else
            {
                if (p.stats[(int)Stat.LIFE].value < 1)
                {
                    p.stats[(int)Stat.LIFE].value = 1;
                }
            }
        }

        /// <summary>
        /// Removes take_away units of object_type from the player's item count, its LIFE, and
        /// reports success. With no item it returns false; with enough left it returns true; used
        /// up exactly, the item is dropped and it returns true; with too few, the count is restored
        /// and it returns false. With consider_cheat_mode set and cheat mode on, running out leaves
        /// 1 and still succeeds. Example: 15 berries and take_away 20 give -5, so the 15 are
        /// restored and the payment fails.
        /// </summary>
        public static bool take_away_object(short object_type, short take_away, bool consider_cheat_mode)
        {
            bool result;
            creature_list_node_object p = Global.map.list.list[0].search(object_type);
            if (p != null)
            {
                p.stats[(int)Stat.LIFE].value -= take_away;
                if (p.stats[(int)Stat.LIFE].value <= 0)
                {
                    if (!consider_cheat_mode || !Global.cheat_mode)
                    {
                        if (p.stats[(int)Stat.LIFE].value == 0)
                        {
                            Global.map.list.list[0].drop(p);
                            result = true;
                        }
                        else
                        {
                            p.stats[(int)Stat.LIFE].value += take_away;
                            result = false;
                        }
                    }
                    else
                    {
                        p.stats[(int)Stat.LIFE].value = 1;
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Default handler for creature numbers with no behaviour; it ignores every message.
        /// </summary>
        public static void creature_nothing(sbyte message, short you, short it)
        {

        }

        /// <summary>
        /// Reads keyboard and joystick input for the player on MOVE_MESSAGE and turns it into
        /// direction, duck, fire, jump, weapon change and menu requests. It acts only while LIFE is
        /// above 0; other messages are ignored.
        /// </summary>
        public static void player_program(sbyte message, short you, short it)
        {
            int level;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (Global.map.list.list[you].stats[(int)Stat.LIFE].value > 0)
                    {
                        if (Global.options.joystick_on)
                        {
                            Global.joystick.read();
                        }

                        // Plays a footstep on walk frame 2 while the player is moving on the
                        // ground.
                        if (Global.map.list.list[you].stats[(int)Stat.ACCELER].value > 0)
                        {
                            if ((Global.map.list.list[you].animation == 2) && (Global.map.list.list[you].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value == 0))
                            {
                                Global.sound_list.play((short)Sound.MUNCH);
                            }
                        }

                        if (Global.cheat_mode)
                        {
                            // In cheat mode, keys with codes 48 to 57 request a map teleport:
                            // level -1 (code 48) gives 10, and levels 0 to 8 (codes 49 to 57) give
                            // 1 to 9.
                            for (level = -1; level <= 8; level++)
                            {
                                if (Global.keyboard.key((byte)(level + 49)))
                                {
                                    if (-1 == level)
                                    {
                                        Global.cheat_mode_teleport = (short)(level + 11);
                                    }
                                    else
                                    {
                                        Global.cheat_mode_teleport = (short)(level + 1);
                                    }
                                }
                            }

                            if (Global.options.joystick_on)
                            {
                                if ((Global.joystick.next_level_button()) || (Global.joystick.previous_level_button()))
                                {
                                    // Finds the current map's index in maps, then steps one
                                    // forward or back. Past either end it wraps: NUMBER_MAPS or
                                    // more goes to 1, and below 1 goes to 10. If the current name
                                    // is not found, level ends at NUMBER_MAPS, so next wraps to 1
                                    // and previous gives NUMBER_MAPS - 1.
                                    for (level = 0; level != (int)MapChangeCons.NUMBER_MAPS; level++)
                                    {
                                        if (Global.map_change.maps[level] == Global.map_change.map_name)
                                        {
                                            break;
                                        }
                                    }

                                    if (Global.joystick.next_level_button())
                                    {
                                        level++;
                                    }
                                    else
                                    {
                                        level--;
                                    }

                                    if (level >= (int)MapChangeCons.NUMBER_MAPS)
                                    {
                                        level = 1;
                                    }
                                    if (level < 1)
                                    {
                                        level = 10;
                                    }
                                    Global.cheat_mode_teleport = (short)level;
                                }
                            }

                            // The sound plays whenever a teleport request (0 or more) is pending.
                            if (Global.cheat_mode_teleport >= 0)
                            {
                                Global.sound_list.play((short)Sound.TELESND);
                            }

                            // Switches the player's form between KNIGHT and the chosen player
                            // kind.
                            if ((Global.keyboard.key((byte)KeyCons.A_KEY)) || ((Global.options.joystick_on) && (Global.joystick.armor_button())))
                            {
                                Global.sound_list.play((short)Sound.ATTCKSND);
                                if (Global.map.list.list[0].creature_number == (short)Creature.KNIGHT)
                                {
                                    Global.map.list.list[0].creature_number = Global.player_kind;
                                }
                                else
                                {
                                    Global.map.list.list[0].creature_number = (short)Creature.KNIGHT;
                                }
                            }
                        }
                        else
                        {
                            // Outside trial mode, holding three particular keys together, or
                            // passing the joystick cheat check, switches cheat mode on and hands
                            // out one of each of the four weapon items.
                            if ((Global.IsTrialMode() == false) && ((Global.keyboard.key_held(69) && Global.keyboard.key_held(76) && Global.keyboard.key_held(70)) || ((Global.options.joystick_on) && (Global.cheat_mode_check()))))
                            {
                                Global.sound_list.play((short)Sound.CHEATSND);
                                Global.sound_list.wait();
                                Global.cheat_mode = true;
                                cheat_mode_add_weapon((short)Creature.FLASHOBJ);
                                cheat_mode_add_weapon((short)Creature.MEGAOBJ);
                                cheat_mode_add_weapon((short)Creature.SEEKOBJ);
                                cheat_mode_add_weapon((short)Creature.BOMBOBJ);
                            }
                        }

                        if ((Global.keyboard.key((byte)KeyCons.ESC_KEY)) || ((Global.options.joystick_on) && (Global.joystick.esc_button())))
                        {
                            Global.sound_list.play((short)Sound.ATTCKSND);
                            Global.bring_up_main_menu = true;
                        }

                        if ((Global.keyboard.key((byte)KeyCons.SPACE_BAR_KEY)) || ((Global.options.joystick_on) && (Global.joystick.fourth_button())))
                        {
                            Global.sound_list.play((short)Sound.JUMPSND);
                            Global.bring_up_inventory = true;
                        }

                        // Weapon change uses WEAPON.maximum as a repeat timer. The first frame
                        // with the button down cycles WEAPON.value through 0 to NUMBER_WEAPONS - 1
                        // and sets the timer to WEAPON_CHANGE_TIME; while the button is held the
                        // timer counts down, and the next change comes when it reaches 0.
                        // Releasing the button clears the timer, so the next press changes weapon
                        // at once.
                        if ((Global.keyboard.key((byte)KeyCons.LEFT_SHIFT_KEY)) || (Global.keyboard.key((byte)KeyCons.RIGHT_SHIFT_KEY)) || ((Global.options.joystick_on) && (Global.joystick.third_button())))
                        {
                            if (Global.map.list.list[you].stats[(int)Stat.WEAPON].maximum == 0)
                            {
                                Global.sound_list.play((short)Sound.CLICK);
                                Global.map.list.list[you].stats[(int)Stat.WEAPON].value++;
                                if (Global.map.list.list[you].stats[(int)Stat.WEAPON].value >= (short)Cons.NUMBER_WEAPONS)
                                {
                                    Global.map.list.list[you].stats[(int)Stat.WEAPON].value = 0;
                                }
                                Global.map.list.list[you].stats[(int)Stat.WEAPON].maximum = (short)Cons.WEAPON_CHANGE_TIME;
                            }
                            else
                            {
                                Global.map.list.list[you].stats[(int)Stat.WEAPON].maximum--;
                            }
                        }
                        else
                        {
                            Global.map.list.list[you].stats[(int)Stat.WEAPON].maximum = 0;
                        }

                        // Right is checked before left, so holding both ends with LEFT.
                        if ((Global.keyboard.key_held((byte)KeyCons.RIGHT_ARROW)) || ((Global.options.joystick_on) && ((Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_RIGHT) || (Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_UP_RIGHT) || (Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_DOWN_RIGHT))))
                        {
                            direction = (sbyte)Cons.RIGHT;
                        }
                        if ((Global.keyboard.key_held((byte)KeyCons.LEFT_ARROW)) || ((Global.options.joystick_on) && ((Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_LEFT) || (Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_UP_LEFT) || (Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_DOWN_LEFT))))
                        {
                            direction = (sbyte)Cons.LEFT;
                        }
                        // Ducking works only from the ground (JUMP 0). Speed is dropped and,
                        // unless another push is already queued, a one-pixel downward forced move
                        // is queued; move_all_creatures uses it in this same frame's forced pass.
                        if ((Global.keyboard.key_held((byte)KeyCons.DOWN_ARROW)) || ((Global.options.joystick_on) && (Global.joystick.direction() == (sbyte)JoystickCons.JOYSTICK_DOWN)))
                        {
                            if (Global.map.list.list[you].stats[(int)Stat.JUMP].value == 0)
                            {
                                Global.map.list.list[you].flags[(int)Flag.DUCK] = true;
                                Global.map.list.list[you].stats[(int)Stat.ACCELER].value = 0;
                                if (Global.map.list.list[you].forced_magnitude == 0)
                                {
                                    Global.map.list.list[you].forced_direction = (sbyte)Cons.DOWN;
                                    Global.map.list.list[you].forced_magnitude = 1;
                                }
                            }
                        }

                        // fire!
                        if ((Global.keyboard.key_held((byte)KeyCons.LEFT_ALT_KEY)) || (Global.keyboard.key_held((byte)KeyCons.RIGHT_ALT_KEY)) || ((Global.options.joystick_on) && (Global.joystick.second_button_held())))
                        {
                            // Firing needs RELOAD at 0. Each weapon uses one item of its
                            // ammunition through take_away_object, with cheat mode taken into
                            // account. RELOAD is set to RELOAD_TIME even when no ammunition was
                            // left, so a failed shot still waits out the reload.
                            if (Global.map.list.list[you].stats[(int)Stat.RELOAD].value == 0)
                            {
                                Global.sound_list.play((short)Sound.ATTCKSND);
                                Global.map.list.list[you].flags[(int)Flag.ATTACK] = true;
                                level = Global.map.list.list[you].stats[(int)Stat.WEAPON].value;
                                // Maps the selected weapon to its ammunition item type; a weapon
                                // value outside the four cases keeps 0.
                                short take_away_type = 0;
                                switch (level)
                                {
                                    case (int)Cons.FLASH_WEAPON:
                                        take_away_type = (short)Creature.FLASHOBJ;
                                        break;
                                    case (int)Cons.MEGA_WEAPON:
                                        take_away_type = (short)Creature.MEGAOBJ;
                                        break;
                                    case (int)Cons.SEEK_WEAPON:
                                        take_away_type = (short)Creature.SEEKOBJ;
                                        break;
                                    case (int)Cons.BOMB_WEAPON:
                                        take_away_type = (short)Creature.BOMBOBJ;
                                        break;
                                }
                                if (take_away_object(take_away_type, 1, true))
                                {
                                    // facing_right is the dir_move row of this frame's direction,
                                    // or of the old facing when none was chosen, with -1 changed
                                    // to 0. It selects the launch offset and the missile's
                                    // direction.
                                    short facing_right;
                                    if (direction >= 0)
                                    {
                                        facing_right = Global.dir_move[direction];
                                    }
                                    else
                                    {
                                        facing_right = Global.dir_move[old_direction];
                                    }

                                    if (facing_right == -1)
                                    {
                                        facing_right = 0;
                                    }
                                    short new_shoot;
                                    short missile_high;
                                    short missile_up;
                                    switch (level)
                                    {
                                        case (int)Cons.FLASH_WEAPON:
                                            // Missiles start SMALL_MISSILE_X right of the player,
                                            // plus SMALL_MISSILE_DELTA when facing right, at
                                            // height SMALL_MISSILE_Y.
                                            new_shoot = Global.map.list.add_generic((byte)Creature.FLASHMIS, (ushort)(x + (int)Cons.SMALL_MISSILE_X + (int)Cons.SMALL_MISSILE_DELTA * facing_right), (ushort)(y + (int)Cons.SMALL_MISSILE_Y));
                                            if (facing_right == 0)
                                            {
                                                Global.map.list.list[new_shoot].direction = (sbyte)Cons.LEFT;
                                            }
                                            else
                                            {
                                                Global.map.list.list[new_shoot].direction = (sbyte)Cons.RIGHT;
                                            }
                                            break;
                                        case (int)Cons.MEGA_WEAPON:
                                            // MEGA fires four flash missiles: two straight ones,
                                            // 14 and 6 pixels below the player's top, and a
                                            // diagonal pair, up and down, from the usual launch
                                            // point.
                                            new_shoot = Global.map.list.add_generic((byte)Creature.FLASHMIS, (ushort)(x + (int)Cons.SMALL_MISSILE_X + (int)Cons.SMALL_MISSILE_DELTA * facing_right), (ushort)(y + 14));
                                            missile_high = Global.map.list.add_generic((byte)Creature.FLASHMIS, (ushort)(x + (int)Cons.SMALL_MISSILE_X + (int)Cons.SMALL_MISSILE_DELTA * facing_right), (ushort)(y + 6));
                                            missile_up = Global.map.list.add_generic((byte)Creature.FLASHMIS, (ushort)(x + (int)Cons.SMALL_MISSILE_X + (int)Cons.SMALL_MISSILE_DELTA * facing_right), (ushort)(y + (int)Cons.SMALL_MISSILE_Y));
                                            short missile_down = Global.map.list.add_generic((byte)Creature.FLASHMIS, (ushort)(x + (int)Cons.SMALL_MISSILE_X + (int)Cons.SMALL_MISSILE_DELTA * facing_right), (ushort)(y + (int)Cons.SMALL_MISSILE_Y));
                                            if (facing_right == 0)
                                            {
                                                Global.map.list.list[new_shoot].direction = (sbyte)Cons.LEFT;
                                                Global.map.list.list[missile_high].direction = (sbyte)Cons.LEFT;
                                                Global.map.list.list[missile_up].direction = (sbyte)Cons.UP_LEFT;
                                                Global.map.list.list[missile_down].direction = (sbyte)Cons.DOWN_LEFT;
                                            }
                                            else
                                            {
                                                Global.map.list.list[new_shoot].direction = (sbyte)Cons.RIGHT;
                                                Global.map.list.list[missile_high].direction = (sbyte)Cons.RIGHT;
                                                Global.map.list.list[missile_up].direction = (sbyte)Cons.UP_RIGHT;
                                                Global.map.list.list[missile_down].direction = (sbyte)Cons.DOWN_RIGHT;
                                            }
                                            break;
                                        case (int)Cons.SEEK_WEAPON:
                                            new_shoot = Global.map.list.add_generic((byte)Creature.SEEKMIS, (ushort)(x + (int)Cons.SMALL_MISSILE_X + (int)Cons.SMALL_MISSILE_DELTA * facing_right), (ushort)(y + (int)Cons.SMALL_MISSILE_Y));
                                            if (facing_right == 0)
                                            {
                                                Global.map.list.list[new_shoot].direction = (sbyte)Cons.LEFT;
                                            }
                                            else
                                            {
                                                Global.map.list.list[new_shoot].direction = (sbyte)Cons.RIGHT;
                                            }
                                            break;
                                        case (int)Cons.BOMB_WEAPON:
                                            new_shoot = Global.map.list.add_generic((byte)Creature.BOMBMIS, (ushort)(x + (int)Cons.SMALL_MISSILE_X + (int)Cons.SMALL_MISSILE_DELTA * facing_right), (ushort)(y + (int)Cons.SMALL_MISSILE_Y));
                                            if (facing_right == 0)
                                            {
                                                Global.map.list.list[new_shoot].direction = (sbyte)Cons.LEFT;
                                            }
                                            else
                                            {
                                                Global.map.list.list[new_shoot].direction = (sbyte)Cons.RIGHT;
                                            }
                                            break;
                                    }
                                }
                                Global.map.list.list[you].stats[(int)Stat.RELOAD].value = (short)Cons.RELOAD_TIME;
                            }
                        }

                        // jump!
                        if ((Global.keyboard.key_held((byte)KeyCons.LEFT_CTRL_KEY)) || (Global.keyboard.key_held((byte)KeyCons.RIGHT_CTRL_KEY)) || ((Global.options.joystick_on) && (Global.joystick.first_button_held())))
                        {
                            // Jump handling. JUMP is 0 on the ground or after walking off an edge,
                            // 1 while the button is held during a jump, and 2 once the jump can no
                            // longer be extended. A jump starts only from the ground (GRAVITY 0).
                            // While the button stays down, each frame adds JUMP_DELTA to JMPFORCE,
                            // up to JUMP_MAXIMUM, and the gravity pass turns JMPFORCE minus
                            // GRAVITY into height.
                            if (Global.map.list.list[you].stats[(int)Stat.JUMP].value != 2)
                            {
                                if ((Global.map.list.list[you].stats[(int)Stat.JUMP].value != 0) || (Global.map.list.list[you].stats[(int)Stat.GRAVITY].value == 0))
                                {
                                    int jump_force;
                                    jump_force = Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value;
                                    Global.map.list.list[you].stats[(int)Stat.JUMP].value = 1;
                                    // Take-off frame: JMPFORCE starts at START_JMPFORCE, DUCK
                                    // marks the frame so that the gravity pass moves 0, and
                                    // direction -1 cancels sideways movement for this frame.
                                    if (jump_force == 0)
                                    {
                                        Global.sound_list.play((short)Sound.JUMPSND);
                                        direction = -1;
                                        Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value = (short)Cons.START_JMPFORCE;
                                        Global.map.list.list[you].flags[(int)Flag.DUCK] = true;
                                    }
                                    else
                                    {
                                        jump_force += (int)Cons.JUMP_DELTA;
                                        if (jump_force > (int)Cons.JUMP_MAXIMUM)
                                        {
                                            jump_force = (int)Cons.JUMP_MAXIMUM;
                                        }
                                        Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value = (short)jump_force;
                                    }
                                }
                                // Returning here skips the release logic below while the button is
                                // held, including when the player is airborne without a jump and
                                // nothing was added.
                                return;
                            }
                        }

                        // Button released: a jump in progress becomes 2, so pressing again in
                        // mid-air does nothing. On the ground the jump force is cleared.
                        if (Global.map.list.list[you].stats[(int)Stat.JUMP].value == 1)
                        {
                            Global.map.list.list[you].stats[(int)Stat.JUMP].value = 2;
                        }
                        else
                        {
                            if (Global.map.list.list[you].stats[(int)Stat.JUMP].value == 0)
                            {
                                Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value = 0;
                            }
                        }
                    }
                    break;

                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;

                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Birds fly (dont_drop) through a three-phase cycle kept in BEHAVIOR: chase the player,
        /// fly in direction 2 or 6, fly in direction 1 or 7, and then chase again. MISC counts the
        /// frames spent in the current phase. Each frame the phase ends if a random number below
        /// the phase's limit falls under that count, and it always ends by the time the count
        /// reaches the limit. Touching the player does contact damage.
        /// </summary>
        public static void bird_program(sbyte message, short you, short it)
        {
            short phase;

            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    dont_drop = true;
                    if (Global.map.list.list[you].animation == 2)
                    {
                        // Plays the flapping sound on animation frame 2, at most once per 16 such
                        // frames.
                        play_creature_sound((byte)Sound.BIRDSND, you, 16);
                    }

                    phase = Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value;
                    if (phase == 0)
                    {
                        direction = find_direction(Global.map.list.list[you].x, Global.map.list.list[you].y,
                            16, 8,
                            Global.map.list.list[0].x, Global.map.list.list[0].y,
                            8, 8);

                        // When the bird already overlaps the player, find_direction gives -1 and
                        // the bird keeps its heading.
                        if (direction == -1)
                        {
                            direction = old_direction;
                        }

                        Global.map.list.list[you].stats[(int)Stat.MISC].value++;
                        if (random_gen((short)Cons.BIRD_ATTACK) < Global.map.list.list[you].stats[(int)Stat.MISC].value)
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = 0;
                            Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value++;
                        }
                    }
                    else
                    {
                        if (phase == 1)
                        {
                            // The direction numbers are grouped by old_direction: 5 to 7 give 6, 1
                            // to 3 give 2, and 0, 4 or no direction pick one of the two at random.
                            switch (old_direction)
                            {
                                case -1:
                                case 0:
                                case 4:
                                    if (random_gen(2) == 0)
                                    {
                                        direction = 2;
                                    }
                                    else
                                    {
                                        direction = 6;
                                    }
                                    break;
                                case 5:
                                case 6:
                                case 7:
                                    direction = 6;
                                    break;
                                case 1:
                                case 2:
                                case 3:
                                    direction = 2;
                                    break;
                            }

                            Global.map.list.list[you].stats[(int)Stat.MISC].value++;
                            if (random_gen((short)Cons.BIRD_HORIZONTAL) < Global.map.list.list[you].stats[(int)Stat.MISC].value)
                            {
                                Global.map.list.list[you].stats[(int)Stat.MISC].value = 0;
                                Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value++;
                            }
                        }
                        else
                        {
                            // The same grouping, choosing between 1 and 7; this phase leads back
                            // to phase 0.
                            switch (old_direction)
                            {
                                case -1:
                                case 0:
                                case 4:
                                    if (random_gen(2) == 0)
                                    {
                                        direction = 1;
                                    }
                                    else
                                    {
                                        direction = 7;
                                    }
                                    break;
                                case 5:
                                case 6:
                                case 7:
                                    direction = 7;
                                    break;
                                case 1:
                                case 2:
                                case 3:
                                    direction = 1;
                                    break;
                            }
                            Global.map.list.list[you].stats[(int)Stat.MISC].value++;
                            if (random_gen((short)Cons.BIRD_ESCAPE) < Global.map.list.list[you].stats[(int)Stat.MISC].value)
                            {
                                Global.map.list.list[you].stats[(int)Stat.MISC].value = 0;
                                Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value = 0;
                            }
                        }
                    }
                    break;

                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        creature_damage_player(you);
                    }
                    break;

                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;

                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the eye of a two-part creature whose body is the list entry just before it (you
        /// - 1); eyebody_program runs the body. While BEHAVIOR is 0 the eye cannot be hurt, because
        /// its LIFE is refilled to 1000 every frame. It aims at the player and fires BIGMIS.
        /// </summary>
        public static void eye_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value == 0)
                    {
                        Global.map.list.list[you].stats[(int)Stat.LIFE].value = 1000;
                    }

                    dont_drop = true;
                    if (Global.map.list.list[you].animation == 2)
                    {
                        play_creature_sound((byte)Sound.GRRR, you, 16);
                    }
                    // The eye takes the body's speed.
                    Global.map.list.list[you].stats[(int)Stat.ACCELER].value = Global.map.list.list[you - 1].stats[(int)Stat.ACCELER].value;

                    sbyte direction_result = find_direction(Global.map.list.list[you].x, Global.map.list.list[you].y,
                        8, 56,
                        Global.map.list.list[0].x, Global.map.list.list[0].y,
                        8, 8);

                    if (direction_result == -1)
                    {
                        direction = old_direction;
                    }
                    else
                    {
                        direction = direction_result;
                    }

                    // Leaves the eye's position at the start of this frame in the body's MISC.time
                    // and MISC.delta. The list is walked downward, so the eye moves before the
                    // body, and the body then compares this stored position with the eye's new
                    // one.
                    Global.map.list.list[you - 1].stats[(int)Stat.MISC].time = x;
                    Global.map.list.list[you - 1].stats[(int)Stat.MISC].delta = y;
                    // Fires at the middle of its animation swing, on frame 1 going forward or
                    // frame 3 going back. MISC counts 8 down to 0 between shots, so a shot comes
                    // on one of every 9 such frames.
                    if (((Global.map.list.list[you].animation == 1) &&
                         (Global.map.list.list[you].animation_forward)) ||
                        ((Global.map.list.list[you].animation == 3) &&
                         (!Global.map.list.list[you].animation_forward)))
                    {
                        if (Global.map.list.list[you].stats[(int)Stat.MISC].value <= 0)
                        {
                            short new_shoot = Global.map.list.add_generic((byte)Creature.BIGMIS,
                                (ushort)(x + 4),
                                (ushort)(y + 4));
                            Global.sound_list.play((short)Sound.EYE1);
                            Global.map.list.list[new_shoot].direction = direction;
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = 8;
                        }
                        else
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value--;
                        }
                    }
                    break;

                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        creature_damage_player(you);
                        // Stomp: if the player, as the mover and wearing KNIGHT, falls onto the
                        // eye during the gravity pass, the eye gets LIFE 10 and stops refilling,
                        // so attacks can now wear it down.
                        if ((i == 0) && (vector_number == (byte)Cons.GRAVITY_VECTOR) && (direction == (sbyte)Cons.DOWN))
                        {
                            if ((Global.map.list.list[0].creature_number == (short)Creature.KNIGHT) && (Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value == 0))
                            {
                                Global.map.list.add_generic((byte)Creature.BIGBANG, (ushort)(x), (ushort)(y));
                                Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value = 1;
                                Global.map.list.list[you].stats[(int)Stat.LIFE].value = 10;
                            }
                        }
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    Global.sound_list.play((short)Sound.EYE3);
                    Global.sound_list.wait();
                    // When the eye is knocked out, the body switches to its second phase with LIFE
                    // 25, and the eye is removed.
                    Global.map.list.list[you - 1].stats[(int)Stat.BEHAVIOR].value = 1;
                    Global.map.list.list[you - 1].stats[(int)Stat.LIFE].value = 25;
                    Global.map.list.delete_no_drop((byte)you);
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Body of the two-part creature; the eye is the next list entry (you + 1). While BEHAVIOR
        /// is 0 the body cannot be hurt and follows the eye. Once the eye is gone it aims at the
        /// player itself. In both phases it fires four SMALLMIS from fixed points on its shape.
        /// </summary>
        public static void eyebody_program(sbyte message, short you, short it)
        {
            short distance_x;
            short distance_y;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    dont_drop = true;
                    if (Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value == 0)
                    {
                        Global.map.list.list[you].stats[(int)Stat.LIFE].value = 1000;
                        // Distance the eye moved this frame: the larger of the x and y changes
                        // between the eye's old position, left in MISC by eye_program, and its new
                        // one. ACCELER is set one lower because the walking step adds one before
                        // moving. Example: the eye moved 3 pixels, so ACCELER is 2 and the body
                        // moves 3, if its SPEED allows that much.
                        distance_x = System.Math.Abs((short)(Global.map.list.list[you].stats[(int)Stat.MISC].time - Global.map.list.list[you + 1].x));
                        distance_y = System.Math.Abs((short)(Global.map.list.list[you].stats[(int)Stat.MISC].delta - Global.map.list.list[you + 1].y));
                        if (distance_y > distance_x)
                        {
                            distance_x = distance_y;
                        }

                        Global.map.list.list[you].stats[(int)Stat.ACCELER].value = (short)(distance_x - 1);
                        direction = Global.map.list.list[you + 1].direction;
                    }
                    else
                    {
                        sbyte direction_result = find_direction(Global.map.list.list[you].x,
                            Global.map.list.list[you].y,
                            8,
                            40,
                            Global.map.list.list[0].x, Global.map.list.list[0].y,
                            8,
                            8);
                        if (direction_result == -1)
                        {
                            direction = old_direction;
                        }
                        else
                        {
                            direction = direction_result;
                        }
                    }
                    if (((Global.map.list.list[you].animation == 1) && (Global.map.list.list[you].animation_forward)) || ((Global.map.list.list[you].animation == 3) && (!Global.map.list.list[you].animation_forward)))
                    {
                        if (Global.map.list.list[you].stats[(int)Stat.MISC].value <= 0)
                        {
                            Global.sound_list.play((short)Sound.EYE2);
                            short new_shoot = Global.map.list.add_generic((byte)Creature.SMALLMIS, (ushort)(x - 1), (ushort)(y + 8));
                            // Each missile leaves in direction plus -1, 0 or +1, wrapped to 0 to
                            // 7. Example: direction 0 gives 7, 0 or 1.
                            Global.map.list.list[new_shoot].direction = (sbyte)((direction + random_gen(3) - 1) & 7);

                            new_shoot = Global.map.list.add_generic((byte)Creature.SMALLMIS, (ushort)(x + 10), (ushort)(y + 4));
                            Global.map.list.list[new_shoot].direction = (sbyte)((direction + random_gen(3) - 1) & 7);

                            new_shoot = Global.map.list.add_generic((byte)Creature.SMALLMIS, (ushort)(x + 36), (ushort)(y + 4));
                            Global.map.list.list[new_shoot].direction = (sbyte)((direction + random_gen(3) - 1) & 7);

                            new_shoot = Global.map.list.add_generic((byte)Creature.SMALLMIS, (ushort)(x + 44), (ushort)(y + 8));
                            Global.map.list.list[new_shoot].direction = (sbyte)((direction + random_gen(3) - 1) & 7);

                            // The cooldown counts 5 down to 0, so a volley comes on one of every 6
                            // triggering frames.
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = 5;
                        }
                        else
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value--;
                        }
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        creature_damage_player(you);
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    // If the body is blocked while following, the eye is put back 16 pixels right
                    // of and 16 pixels above the body's position, so the two stay together.
                    if (Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value == 0)
                    {
                        Global.map.list.list[you + 1].x = (short)(x + 16);
                        Global.map.list.list[you + 1].y = (short)(y - 16);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    Global.sound_list.play((short)Sound.EYE3);
                    Global.sound_list.wait();
                    Global.map.list.delete_no_drop((byte)you);
                    short grid_x = 0;
                    short grid_y = 0;
                    // Opens the passage: starting at the first YELLDOOR tile found, it replaces each
                    // YELLDOOR going downward with BACKBND.
                    Global.map.find((byte)Terrain.YELLDOOR, ref grid_x, ref grid_y);
                    do
                    {
                        // Each opened cell gets the BACKGRND shape, and its display row is
                        // recounted with init_shape_count_line.
                        Global.map.grid[grid_x, grid_y] = (byte)Terrain.BACKBND;
                        Global.map.shape_grid[grid_x, grid_y] = Data.terrain[(int)Terrain.BACKGRND].shape_number;
                        Global.map.init_shape_count_line(grid_y);
                        grid_y++;
                    } while (Global.map.grid[grid_x, grid_y] == (short)Terrain.YELLDOOR);
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Bats work like birds with the phase order reversed: chase, then direction 1 or 7, then 2
        /// or 6. The phase limits are fixed at 75, 75 and 100. In the last phase ACCELER is zeroed
        /// every frame, so the walking step gives a magnitude of 1 while the bat keeps the same
        /// row.
        /// </summary>
        public static void bat_program(sbyte message, short you, short it)
        {
            short phase;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    dont_drop = true;
                    if (Global.map.list.list[you].animation == 2)
                    {
                        play_creature_sound((byte)Sound.BATSND, you, 12);
                    }

                    phase = Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value;
                    if (phase == 0)
                    {
                        direction = find_direction(Global.map.list.list[you].x, Global.map.list.list[you].y, 16, 8, Global.map.list.list[0].x, Global.map.list.list[0].y, 8, 8);
                        if (direction == -1)
                        {
                            direction = old_direction;
                        }

                        Global.map.list.list[you].stats[(int)Stat.MISC].value += 1;
                        if (random_gen(75) < Global.map.list.list[you].stats[(int)Stat.MISC].value)
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = 0;
                            Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value += 1;
                        }
                    }
                    else
                    {
                        if (phase == 1)
                        {
                            switch (old_direction)
                            {
                                case -1:
                                case 0:
                                case 4:
                                    if (random_gen(2) == 0)
                                    {
                                        direction = 1;
                                    }
                                    else
                                    {
                                        direction = 7;
                                    }
                                    break;
                                case 5:
                                case 6:
                                case 7:
                                    direction = 7;
                                    break;
                                case 1:
                                case 2:
                                case 3:
                                    direction = 1;
                                    break;
                            }
                            Global.map.list.list[you].stats[(int)Stat.MISC].value += 1;
                            if (random_gen(75) < Global.map.list.list[you].stats[(int)Stat.MISC].value)
                            {
                                Global.map.list.list[you].stats[(int)Stat.MISC].value = 0;
                                Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value += 1;
                            }
                        }
                        else
                        {
                            switch (old_direction)
                            {
                                case -1:
                                case 0:
                                case 4:
                                    if (random_gen(2) == 0)
                                    {
                                        direction = 2;
                                    }
                                    else
                                    {
                                        direction = 6;
                                    }
                                    break;
                                case 5:
                                case 6:
                                case 7:
                                    direction = 6;
                                    break;
                                case 1:
                                case 2:
                                case 3:
                                    direction = 2;
                                    break;
                            }
                            Global.map.list.list[you].stats[(int)Stat.ACCELER].value = 0;
                            Global.map.list.list[you].stats[(int)Stat.MISC].value++;
                            if (random_gen(100) < Global.map.list.list[you].stats[(int)Stat.MISC].value)
                            {
                                Global.map.list.list[you].stats[(int)Stat.MISC].value = 0;
                                Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value = 0;
                            }
                        }
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        creature_damage_player(you);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Behaviour for walking villagers, also reused by the tollman, purple, snake, goodrat and
        /// turtle handlers: walk in the facing direction, turn around at walls and edges, and talk
        /// to the player on contact. TALK selects the conversation, and MISC is a cooldown counted
        /// down on each MOVE_MESSAGE, so a conversation does not repeat on the frames just after
        /// it.
        /// </summary>
        public static void elf_program(sbyte message, short you, short it)
        {
            creature_list_node_object item;
            item = null;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    // TALK 16 marks the final speaker, who stands still.
                    if (Global.map.list.list[you].stats[(int)Stat.TALK].value != 16)
                    {
                        direction = old_direction;
                    }
                    else
                    {
                        direction = -1;
                    }

                    if (Global.map.list.list[you].stats[(int)Stat.MISC].value > 0)
                    {
                        Global.map.list.list[you].stats[(int)Stat.MISC].value--;
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:

                    // A wall met in the move pass while on the ground turns the creature around.
                    // (d + 4) & 7 gives the opposite of the eight directions; for example 2
                    // becomes 6.
                    if ((vector_number == (byte)Cons.MOVE_VECTOR) && (Global.map.list.list[you].stats[(int)Stat.JUMP].value == 0))
                    {
                        Global.map.list.list[you].direction = (sbyte)((Global.map.list.list[you].direction + 4) & 7);
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        // The elf talks when the player is standing (GRAVITY 0) and the elf is not
                        // stunned, and always when TALK is 16. Most conversations set TALK to 0
                        // afterwards, so they happen once; TALK 0 matches no case.
                        if (((Global.map.list.list[it].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[you].stats[(int)Stat.STUN].value == 0)) || ((Global.map.list.list[you].stats[(int)Stat.TALK].value == 16)))
                        {
                            if (Global.map.list.list[you].stats[(int)Stat.MISC].value == 0)
                            {
                                Global.map.list.list[you].stats[(int)Stat.MISC].value = (short)Cons.TALK_TIME;
                                switch (Global.map.list.list[you].stats[(int)Stat.TALK].value)
                                {
                                    case 1:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Hello, ", 2);
                                        Global.talk_window.add(Global.player_name + ". ", 2);
                                        Global.talk_window.add("The Grand Elf would like to see ", 2);
                                        Global.talk_window.add("you. It sounds urgent. I fear that Elfland is ", 2);
                                        Global.talk_window.add("in trouble!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 2:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Good day, ", 2);
                                        Global.talk_window.add(Global.player_name + ". ", 2);
                                        Global.talk_window.add("Try to remember that elves are terrible swimmers.", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 3:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Hi, ", 2);
                                        Global.talk_window.add(Global.player_name + ". ", 2);
                                        Global.talk_window.add("The gates at the right and left ends of the elf ", 2);
                                        Global.talk_window.add("village are used to keep out trolls. As you know, ", 2);
                                        Global.talk_window.add("trolls are elves' worst enemies! Go talk to the ", 2);
                                        Global.talk_window.add("Grand Elf if you would like to exit the gates.", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 4:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Good to see you, ", 2);
                                        Global.talk_window.add(Global.player_name + ". ", 2);
                                        Global.talk_window.add("I am in a bit of a fix! I have tried to retrieve ", 2);
                                        Global.talk_window.add("some flash berries from this tree's branches, ", 2);
                                        Global.talk_window.add("but some nasty birds always try to bite me! If you ", 2);
                                        Global.talk_window.add("could do me a favor and get some berries for me, ", 2);
                                        Global.talk_window.add("I'd be much obliged.", 2);
                                        Global.talk_window.interaction("");
                                        // After this request TALK becomes 15, so the next contact
                                        // asks for a berry, and MISC 0 lets that happen without
                                        // the usual wait.
                                        Global.map.list.list[you].stats[(int)Stat.MISC].value = 0;
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 15;
                                        break;
                                    case 5:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Hello there, ", 2);
                                        Global.talk_window.add(Global.player_name + ". ", 2);
                                        Global.talk_window.add("I have some unhappy news for you. A large group ", 2);
                                        Global.talk_window.add("of trolls has recently tried to storm the elf ", 2);
                                        Global.talk_window.add("village gates. The trolls were not ", 2);
                                        Global.talk_window.add("successful, but I fear it is just a matter of ", 2);
                                        Global.talk_window.add("time before they break through and threaten ", 2);
                                        Global.talk_window.add("our home.", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 6:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Good day, my friend. ", 2);
                                        Global.talk_window.add("Enjoy life while you can is what I always say! ", 2);
                                        Global.talk_window.add("Rest awhile and appreciate the beauty of the ", 2);
                                        Global.talk_window.add("village! You know, there is nothing better than ", 2);
                                        Global.talk_window.add("eating a good cherry, but a bunch of grapes is the most ", 2);
                                        Global.talk_window.add("healthy food in all of Elfland!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 7:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Greetings! ", 2);
                                        Global.talk_window.add("Look to the clouds to find your answers!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 8:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Hello, ", 2);
                                        Global.talk_window.add(Global.player_name + ". ", 2);
                                        Global.talk_window.add("Flash berries can be thrown at creatures to stun ", 2);
                                        Global.talk_window.add("them. Trolls especially hate flash berries because ", 2);
                                        Global.talk_window.add("of the blue light they produce when they hit ", 2);
                                        Global.talk_window.add("something. There are rumored to be different kinds ", 2);
                                        Global.talk_window.add("of berries that have different properties, but I have ", 2);
                                        Global.talk_window.add("not confirmed this information.", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 9:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     I'm glad you came, ", 2);
                                        Global.talk_window.add(Global.player_name + ". ", 2);
                                        Global.talk_window.add("I'm afraid I have some bad news for you. ", 2);
                                        Global.talk_window.add("The elf village, as you might have heard, is being ", 2);
                                        Global.talk_window.add("threatened by trolls. Trolls are hideous, evil ", 2);
                                        Global.talk_window.add("creatures whose sole purpose in life seems to ", 2);
                                        Global.talk_window.add("be to annoy elves! May the sun shine brightly on ", 2);
                                        Global.talk_window.add("those cursed green hides! For as you know, trolls ", 2);
                                        Global.talk_window.add("absolutely hate light.", 2);
                                        Global.talk_window.add("", 2);
                                        Global.talk_window.add("     Since ", 2);
                                        Global.talk_window.add("you are the strongest, bravest elf in the ", 2);
                                        Global.talk_window.add("village, " + Global.player_name + ", I am asking you to save us. There lives ", 2);
                                        Global.talk_window.add("an old human named Gorgimer in a castle to the ", 2);
                                        Global.talk_window.add("left of here. Gorgimer is a powerful alchemist and ", 2);
                                        Global.talk_window.add("I believe he can concoct something useful for us ", 2);
                                        Global.talk_window.add("to control the trolls. Unfortunately, he is ", 2);
                                        Global.talk_window.add("rumored to be very unkind to strangers, ", 2);
                                        Global.talk_window.add("but please try and persuade ", 2);
                                        Global.talk_window.add("Gorgimer to help us. He may be our only hope to ", 2);
                                        Global.talk_window.add("thwart the trolls!", 2);
                                        Global.talk_window.add("", 2);
                                        Global.talk_window.add("     To ", 2);
                                        Global.talk_window.add("make your quest easier, you ", 2);
                                        Global.talk_window.add("should try to gather some flash berries. I believe ", 2);
                                        Global.talk_window.add("there is a bunch of berries in the tallest ", 2);
                                        Global.talk_window.add("tree in the village.", 2);
                                        Global.talk_window.add("", 2);
                                        Global.talk_window.add("     Good luck, ", 2);
                                        Global.talk_window.add("my brave " + Global.player_name + "! ", 2);
                                        Global.talk_window.add("The left gate will open for you when you feel ", 2);
                                        Global.talk_window.add("ready to embark on your adventure!", 2);
                                        Global.talk_window.interaction("");
                                        // Gives the player the GATEPASS only once. gate_program checks
                                        // for it before opening the gate.
                                        if (Global.map.list.list[it].search((short)Creature.GATEPASS) == null)
                                        {
                                            // A GATEPASS entry is added to the list, and
                                            // delete_and_put turns it into an item held in item,
                                            // which is then given to the player. If delete_and_put
                                            // fails, restore_halt is called.
                                            if (!Global.map.list.delete_and_put((byte)(Global.map.list.add_generic((byte)Creature.GATEPASS, 0, 0)), ref item))
                                            {
                                                HaltHelp.restore_halt();
                                            }
                                            Global.map.list.list[it].get(item);
                                        }
                                        break;
                                    case 10:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);

                                        if (Global.options.joystick_on)
                                        {
                                            // The two texts differ only in how the main menu is
                                            // opened.
                                            Global.talk_window.add("WARNING: Elfland does NOT autosave your game!", 6);
                                            Global.talk_window.add("However, ", 2);
                                            Global.talk_window.add("you can save your game at anytime by going to the main menu and selecting Save Game. ", 2);
                                            Global.talk_window.add("", 2);
                                            Global.talk_window.add("", 2);
                                            Global.talk_window.add("     Welcome to Elfland, ", 2);
                                            Global.talk_window.add(Global.player_name + "! ", 2);
                                            Global.talk_window.add("After you have finished talking with me, you can access the main menu by pressing ", 2);
                                            Global.talk_window.add("@ButtonB@, @Back@ or @Start@. ", 2);
                                            Global.talk_window.add("If you are a beginner at exploring Elfland, make sure ", 2);
                                            Global.talk_window.add("to select the How to Play option. ", 2);
                                            Global.talk_window.add("It will show information crucial to your success! ", 2);
                                            Global.talk_window.add("Good luck!", 2);
                                        }
                                        else
                                        {
                                            Global.talk_window.add("WARNING: Elfland does NOT autosave your game!", 6);
                                            Global.talk_window.add("However, ", 2);
                                            Global.talk_window.add("you can save your game at anytime by going to the main menu and selecting Save Game. ", 2);
                                            Global.talk_window.add("", 2);
                                            Global.talk_window.add("", 2);
                                            Global.talk_window.add("     Welcome to Elfland, ", 2);
                                            Global.talk_window.add(Global.player_name + "! ", 2);
                                            Global.talk_window.add("After you have finished talking with me, you can access the main menu by pressing ", 2);
                                            Global.talk_window.add("the Esc key. ", 2);
                                            Global.talk_window.add("If you are a beginner at exploring Elfland, make sure ", 2);
                                            Global.talk_window.add("to select the How to Play option. ", 2);
                                            Global.talk_window.add("It will show information crucial to your success! ", 2);
                                            Global.talk_window.add("Good luck!", 2);

                                        }
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;

                                    case 11:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Waaaaaaaaah! ", 2);
                                        Global.talk_window.add("I want my daddy!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 12:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Sniffle, ", 2);
                                        Global.talk_window.add("sniffle. I want my mommy!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 13:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     What's up, ", 2);
                                        Global.talk_window.add(Global.player_name + "? ", 2);
                                        Global.talk_window.add("There are several different creatures you should watch out for. ", 2);
                                        Global.talk_window.add("I snuck out of the village one day and saw vicious springs, birds, snakes, and ", 2);
                                        Global.talk_window.add("purple elf eaters! I've never seen a troll, but I hear they are taller than ", 2);
                                        Global.talk_window.add("elves, have green skin, and are very ugly! ", 2);
                                        Global.talk_window.add("Also, shimmering gems can be found throughout Elfland. Although ", 2);
                                        Global.talk_window.add("worthless to elves, gems are rumored to be sought after by ", 2);
                                        Global.talk_window.add("humans and trolls!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 14:
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     How's it going, ", 2);
                                        Global.talk_window.add(Global.player_name + "? ", 2);
                                        Global.talk_window.add("I'm an elf kid as you can see. There are four kids in this village. ", 2);
                                        Global.talk_window.add("I wish there were more because none of the other three want to play ", 2);
                                        Global.talk_window.add("with me. I guess I shouldn't have hit all of them, but still, ", 2);
                                        Global.talk_window.add("that's no reason to avoid me!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        break;
                                    case 15:
                                        // Berry request. With no flash berries, MISC is set to 0
                                        // and nothing is shown, so the next contact tries again at
                                        // once.
                                        item = Global.map.list.list[it].search((short)Creature.FLASHOBJ);
                                        if (item != null)
                                        {
                                            string result;
                                            Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.multiple_choice, -1);
                                            Global.talk_window.add("     Ah! ", 2);
                                            Global.talk_window.add("I see you have some flash berries! ", 2);
                                            Global.talk_window.add("Could I please have a berry?", 2);
                                            Global.talk_window.add("", 2);
                                            Global.talk_window.add("", 2);
                                            Global.talk_window.add("Yes", 3);
                                            Global.talk_window.add("No", 3);
                                            result = Global.talk_window.interaction("");
                                            if (result == "Yes")
                                            {
                                                // In cheat mode a last berry is kept; otherwise one
                                                // is taken, and the item is dropped when none
                                                // remain. The 25 points are awarded in either case.
                                                if ((item.stats[(int)Stat.LIFE].value > 1) || (!Global.cheat_mode))
                                                {
                                                    item.stats[(int)Stat.LIFE].value--;
                                                    if (item.stats[(int)Stat.LIFE].value <= 0)
                                                    {
                                                        Global.map.list.list[it].drop(item);
                                                    }
                                                }

                                                add_score(25);
                                                Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                                Global.talk_window.add("     Thank you, ", 2);
                                                Global.talk_window.add(Global.player_name + "! ", 2);
                                                Global.talk_window.add("For your kindness, I will tell you some secrets. ", 2);
                                                Global.talk_window.add("There lives a creature high in the ", 2);
                                                Global.talk_window.add("sky to the right who can help you and you should ", 2);
                                                Global.talk_window.add("always look behind the sun. Thanks again!", 2);
                                                Global.talk_window.interaction("");
                                                Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                            }
                                            else
                                            {
                                                Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                                Global.talk_window.add("     Well, ", 2);
                                                Global.talk_window.add("please come back when you can ", 2);
                                                Global.talk_window.add("spare a few berries.", 2);
                                                Global.talk_window.interaction("");
                                                // Refusing keeps TALK at 15, so the request comes
                                                // back after TALK_TIME frames.
                                                Global.map.list.list[you].stats[(int)Stat.MISC].value = (short)Cons.TALK_TIME;
                                            }
                                            break;
                                        }
                                        else
                                        {
                                            Global.map.list.list[you].stats[(int)Stat.MISC].value = 0;
                                            break;
                                        }
                                    case 16:
                                        // Ending: a large score bonus, victory music and
                                        // player_dead set to true. Afterwards the music for the
                                        // current light state is requested.
                                        add_score(5000);
                                        Global.SetPresence((Microsoft.Xna.Framework.GamerServices.GamerPresenceMode)50);
                                        Global.sound_list.play((short)Sound.ALLRIGHT);
                                        Global.sound_list.play_music((short)Music.VICTORY);
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);

                                        Global.talk_window.add("     Congratulations, ", 2);
                                        Global.talk_window.add(Global.player_name + "! I would reward you ", 2);
                                        Global.talk_window.add("with the Elf Medal of Honor for your acts of bravery, but only ", 2);
                                        Global.talk_window.add("the Grand Elf can give the medal away. But, I am afraid he is gone! ", 2);
                                        Global.talk_window.add("While you were searching for Gorgimer, a dark cloud settled over the ", 2);
                                        Global.talk_window.add("elf village. Then, trolls came through a tunnel in the ground and ", 2);
                                        Global.talk_window.add("elfnapped all of the elves, including the Grand Elf! Without the sun, ", 2);
                                        Global.talk_window.add("we were powerless against the trolls. Fortunately, I escaped from the ", 2);
                                        Global.talk_window.add("trolls and met you here, but I fear I am the only lucky one. ", 2);
                                        Global.talk_window.add("", 2);
                                        Global.talk_window.add("     You ", 2);
                                        Global.talk_window.add("have successfully completed volume one of the Elfland adventure ", 2);
                                        Global.talk_window.add("and you are a true hero to all elves! ", 2);
                                        Global.talk_window.add("You have shown great courage so far, " + Global.player_name + ", ", 2);
                                        Global.talk_window.add("but you will need even more to surmount the challenges in the ", 2);
                                        Global.talk_window.add("Troll Caves below the village!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        Global.player_dead = true;
                                        if (Global.light_on)
                                        {
                                            Global.sound_list.play_music((short)Music.LIGHTMUS);
                                        }
                                        else
                                        {
                                            Global.sound_list.play_music((short)Music.DARKMUS);
                                        }
                                        break;

                                }
                            }
                        }
                    }
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    // A walker that falls while not in a jump is sent back: a one-pixel upward
                    // forced move for the next frame, JUMP 1 so this does not repeat during the
                    // same fall, and a turn-around. Landing resets JUMP to 0. This keeps walkers
                    // on their ledges.
                    if (Global.map.list.list[you].stats[(int)Stat.JUMP].value != 1)
                    {
                        Global.map.list.list[you].forced_direction = (sbyte)Cons.UP;
                        Global.map.list.list[you].forced_magnitude = 1;
                        Global.map.list.list[you].stats[(int)Stat.JUMP].value = 1;
                        Global.map.list.list[you].direction = (sbyte)((Global.map.list.list[you].direction + 4) & 7);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// A walker whose movement and turning come from elf_program, with a hum. Its contact
        /// conversations trade items for progress: paying lowers the bridge, and a later
        /// conversation turns three parts into a balloon.
        /// </summary>
        public static void tollman_program(sbyte message, short you, short it)
        {
            string choice;
            bool remove_result;
            bool is_flash_berries;
            short grid_x = 0;
            short grid_y = 0;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    // Hums on walk frame 2 while moving on the ground, at most once per 20 such
                    // frames.
                    if (Global.map.list.list[you].stats[(int)Stat.ACCELER].value > 0)
                    {
                        if ((Global.map.list.list[you].animation == 2) && (Global.map.list.list[you].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value == 0))
                        {
                            play_creature_sound((byte)Sound.HUM, you, 20);
                        }
                    }
                    elf_program(message, you, it);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        if ((Global.map.list.list[it].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[you].stats[(int)Stat.STUN].value == 0) && (Global.map.list.list[you].stats[(int)Stat.MISC].value == 0))
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = (short)Cons.TALK_TIME;
                            switch (Global.map.list.list[you].stats[(int)Stat.TALK].value)
                            {
                                case 1:
                                    Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.multiple_choice, -1);
                                    Global.talk_window.add("     Whoa! ", 2);
                                    Global.talk_window.add("An elf! Humans never see elves in their ", 2);
                                    Global.talk_window.add("territory. Well, I suppose you want to enter the castle. ", 2);
                                    Global.talk_window.add("I'm not supposed to let anybody in, but if you ", 2);
                                    Global.talk_window.add("give me some sort of payment, I could make an exception. ", 2);
                                    Global.talk_window.add("I'll accept gems or flash berries. ", 2);
                                    Global.talk_window.add("What are you willing to give me?", 2);
                                    Global.talk_window.add("", 2);
                                    Global.talk_window.add("", 2);
                                    Global.talk_window.add("20 Flash Berries", 3);
                                    Global.talk_window.add("10 Gems", 3);
                                    Global.talk_window.add("Nothing", 3);
                                    choice = Global.talk_window.interaction("");
                                    if ((choice == "20 Flash Berries") || (choice == "10 Gems"))
                                    {
                                        is_flash_berries = choice == "20 Flash Berries";
                                        if (is_flash_berries)
                                        {
                                            // Flash berries go through take_away_object with cheat
                                            // mode taken into account, so in cheat mode the
                                            // payment succeeds even with too few; gems need the
                                            // full 10.
                                            remove_result = (take_away_object((short)Creature.FLASHOBJ, 20, true));
                                        }
                                        else
                                        {
                                            remove_result = (take_away_object((short)Creature.GEMOBJ, 10, false));
                                        }
                                        if (remove_result)
                                        {
                                            // Once paid, the three tiles above the GEAR tile are
                                            // cleared and the three to its right become DOWNTOLL.
                                            // If no GEAR tile is found the map stays as it is, but
                                            // TALK still goes to 0.
                                            if (Global.map.find((byte)Terrain.GEAR, ref grid_x, ref grid_y))
                                            {
                                                for (int j = 1; j <= 3; j++)
                                                {
                                                    Global.map.put((byte)Terrain.BACKGRND, grid_x, (short)(grid_y - j));
                                                }
                                                for (int j = 1; j <= 3; j++)
                                                {
                                                    Global.map.put((byte)Terrain.DOWNTOLL, (short)(grid_x + j), grid_y);
                                                }
                                            }
                                            Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        }
                                        else
                                        {
                                            Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                            Global.talk_window.add("     You ", 2);
                                            Global.talk_window.add("don't have enough ", 2);
                                            if (is_flash_berries)
                                            {
                                                Global.talk_window.add("flash berries ", 2);
                                            }
                                            else
                                            {
                                                Global.talk_window.add("gems ", 2);
                                            }
                                            Global.talk_window.add("right now. Come back later!", 2);
                                            Global.talk_window.interaction("");
                                        }
                                    }
                                    else
                                    {
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     You ", 2);
                                        Global.talk_window.add("pay me nothing now, but I won't worry. There's no ", 2);
                                        Global.talk_window.add("other way to get into the castle so you'll be back!", 2);
                                        Global.talk_window.interaction("");
                                    }
                                    break;
                                // TALK 2 changes no state, so it repeats on each contact once the
                                // cooldown is over.
                                case 2:
                                    Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                    Global.talk_window.add("     Aha! ", 2);
                                    Global.talk_window.add("Another Gorgimer visitor! Welcome to the dungeon! ", 2);
                                    Global.talk_window.add("Thank you for opening the door. I was trapped in here for quite awhile ", 2);
                                    Global.talk_window.add("but fortunately there was some food lying around.", 2);
                                    Global.talk_window.add("", 2);
                                    Global.talk_window.add("     Gorgimer ", 2);
                                    Global.talk_window.add("sent me to find a piece of armor. Before I got trapped, I had ", 2);
                                    Global.talk_window.add("narrowed down the search to a place down and to the right of here. ", 2);
                                    Global.talk_window.add("Unfortunately, there was a wall made of peculiar material down there that ", 2);
                                    Global.talk_window.add("blocked my way. I think if I could find some bomb berries, you know, the ", 2);
                                    Global.talk_window.add("gray ones, that I could break a hole through the wall. The bomb berries ", 2);
                                    Global.talk_window.add("are very rare so if I find any, I'll use them exclusively for the wall. ", 2);
                                    Global.talk_window.add("No other berry can do the job! Good luck ", 2);
                                    Global.talk_window.add("on your quest!", 2);
                                    Global.talk_window.interaction("");
                                    break;
                                case 3:
                                    if ((Global.map.list.list[0].search((short)Creature.ROPE) != null) && (Global.map.list.list[0].search((short)Creature.BOARD) != null) && (Global.map.list.list[0].search((short)Creature.BALLOON) != null))
                                    {
                                        // All three parts are present: TALK 4 and MISC 1, so once
                                        // one MOVE_MESSAGE has brought MISC to 0 the next contact
                                        // hands them over.
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 4;
                                        Global.map.list.list[you].stats[(int)Stat.MISC].value = 1;
                                    }
                                    else
                                    {
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     I ", 2);
                                        Global.talk_window.add("know the only passage out of Gorgimer's dungeon! ", 2);
                                        Global.talk_window.add("Unfortunately, it is straight up from where I am walking. ", 2);
                                        Global.talk_window.add("You'd need to be able to fly to get out of this place! ", 2);
                                        Global.talk_window.add("Fortunately, Gorgimer sent me to his dungeon to find three parts ", 2);
                                        Global.talk_window.add("for making an air balloon: a rope, a board, and a balloon. If I ", 2);
                                        Global.talk_window.add("could only get my hands on those materials, I could make the air balloon ", 2);
                                        Global.talk_window.add("myself! Oh well, I guess it's wishful thinking. Sorry to disturb you. ", 2);
                                        Global.talk_window.interaction("");
                                    }
                                    break;
                                case 4:
                                    if ((Global.map.list.list[0].search((short)Creature.ROPE) != null) && (Global.map.list.list[0].search((short)Creature.BOARD) != null) && (Global.map.list.list[0].search((short)Creature.BALLOON) != null))
                                    {
                                        // The results are not checked here because all three items
                                        // were just found.
                                        take_away_object((short)Creature.ROPE, 1, false);
                                        take_away_object((short)Creature.BOARD, 1, false);
                                        take_away_object((short)Creature.BALLOON, 1, false);

                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Oh! ", 2);
                                        Global.talk_window.add("You got the air balloon parts! Okay, now I'll make ", 2);
                                        Global.talk_window.add("the balloon in no time! By the way, don't wait up for ", 2);
                                        Global.talk_window.add("me. I kind of like it down in the dungeons. Although the snakes are ", 2);
                                        Global.talk_window.add("quite vicious, the rats and mice are fun to talk to! Besides, ", 2);
                                        Global.talk_window.add("I'd rather take my chances down here than with Gorgimer's ", 2);
                                        Global.talk_window.add("pet!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                        // The three balloon parts appear at fixed coordinates.
                                        Global.map.list.add_generic((byte)Creature.AIR1, 48, 428);
                                        Global.map.list.add_generic((byte)Creature.AIR2, 48, 444);
                                        Global.map.list.add_generic((byte)Creature.AIR3, 48, 464);
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A speaker that stands still and never falls. Its single conversation raises the player's
        /// maximum and current LIFE by player_level and adds 50 points.
        /// </summary>
        public static void cloudman_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    dont_drop = true;
                    direction = -1;
                    if (Global.map.list.list[you].stats[(int)Stat.MISC].value > 0)
                    {
                        Global.map.list.list[you].stats[(int)Stat.MISC].value--;
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        if ((Global.map.list.list[it].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[you].stats[(int)Stat.STUN].value == 0) && (Global.map.list.list[you].stats[(int)Stat.MISC].value == 0))
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = (short)Cons.TALK_TIME;
                            switch (Global.map.list.list[you].stats[(int)Stat.TALK].value)
                            {
                                case 1:
                                    Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                    Global.talk_window.add("     Welcome ", 2);
                                    Global.talk_window.add("to the sky, earth bound creature. ", 2);
                                    Global.talk_window.add("Enjoy the sight while you can! I have heard that you ", 2);
                                    Global.talk_window.add("are on a quest to solve the troll problem. Well, I too ", 2);
                                    Global.talk_window.add("would like to see your quest a success because trolls ", 2);
                                    Global.talk_window.add("have no respect for clouds! Trolls always throw stones ", 2);
                                    Global.talk_window.add("at us when we are sleeping. Just the other day, a troll ", 2);
                                    Global.talk_window.add("almost knocked me out of the sky! Fortunately, I recovered ", 2);
                                    Global.talk_window.add("my senses before hitting the ground. But still, those trolls ", 2);
                                    Global.talk_window.add("are dangerous! It is time that we teach them a lesson. ", 2);
                                    Global.talk_window.add("Please accept my blessing of health on you to aid your quest. ", 2);
                                    Global.talk_window.add("Good luck, my elf friend!", 2);
                                    Global.talk_window.interaction("");
                                    Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                    // Here it is the player, index 0, since only a contact with it
                                    // == 0 reaches this branch.
                                    Global.map.list.list[it].stats[(int)Stat.LIFE].maximum += Global.player_level;
                                    Global.map.list.list[it].stats[(int)Stat.LIFE].value += Global.player_level;
                                    add_score(50);
                                    break;
                            }
                        }
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Walks in its facing direction and turns at walls and edges through elf_program. When
        /// find_direction shows that the player lies straight along its current direction, it makes
        /// its sound and speeds up to SPEED 8; otherwise SPEED goes back to its maximum.
        /// </summary>
        public static void purple_program(sbyte message, short you, short it)
        {
            sbyte purple_direction;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    purple_direction = find_direction(Global.map.list.list[you].x, Global.map.list.list[you].y, 8, 8,
                      Global.map.list.list[0].x, Global.map.list.list[0].y, 8, 16);
                    if (purple_direction == old_direction)
                    {
                        play_creature_sound((byte)Sound.PURPSND, you, 16);
                        Global.map.list.list[you].stats[(int)Stat.SPEED].value = 8;
                    }
                    else
                    {
                        Global.map.list.list[you].stats[(int)Stat.SPEED].value = Global.map.list.list[you].stats[(int)Stat.SPEED].maximum;
                    }
                    direction = old_direction;
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    elf_program(message, you, it);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        creature_damage_player(you);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A plain walker that hurts the player on contact. The same handler serves SNAKE and
        /// another creature number, which gets MOUSESND instead.
        /// </summary>
        public static void snake_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (Global.map.list.list[you].stats[(int)Stat.ACCELER].value > 0)
                    {
                        if ((Global.map.list.list[you].animation == 1) && (Global.map.list.list[you].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value == 0))
                        {
                            if (Global.map.list.list[you].creature_number == (short)Creature.SNAKE)
                            {
                                play_creature_sound((byte)Sound.SNAKESND, you, 48);
                            }
                            else
                            {
                                play_creature_sound((byte)Sound.MOUSESND, you, 48);
                            }
                        }
                    }
                    direction = old_direction;
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    elf_program(message, you, it);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        creature_damage_player(you);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cheese trade. On contact with cheese in the inventory it takes one and sets TALK 2 and
        /// MISC 1, so the advice comes on the following contact; without cheese it asks for some.
        /// After that the advice repeats whenever the cooldown is over.
        /// </summary>
        public static void goodrat_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (Global.map.list.list[you].stats[(int)Stat.ACCELER].value > 0)
                    {
                        if ((Global.map.list.list[you].animation == 1) && (Global.map.list.list[you].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value == 0))
                        {
                            play_creature_sound((byte)Sound.MOUSESND, you, 48);
                        }
                    }
                    direction = old_direction;
                    if (Global.map.list.list[you].stats[(int)Stat.MISC].value > 0)
                    {
                        Global.map.list.list[you].stats[(int)Stat.MISC].value--;
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    elf_program(message, you, it);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        if ((Global.map.list.list[it].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[you].stats[(int)Stat.STUN].value == 0) && (Global.map.list.list[you].stats[(int)Stat.MISC].value == 0))
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = (short)Cons.TALK_TIME;
                            switch (Global.map.list.list[you].stats[(int)Stat.TALK].value)
                            {
                                case 1:
                                    if (take_away_object((short)Creature.CHEESE, 1, false))
                                    {
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 2;
                                        Global.map.list.list[you].stats[(int)Stat.MISC].value = 1;
                                    }
                                    else
                                    {
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     If ", 2);
                                        Global.talk_window.add("you could find me some cheese then I'd tell you ", 2);
                                        Global.talk_window.add("something about Gorgimer's pet!", 2);
                                        Global.talk_window.interaction("");
                                    }
                                    break;
                                case 2:
                                    Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                    Global.talk_window.add("     Thanks ", 2);
                                    Global.talk_window.add("for the cheese! If you meet up with ", 2);
                                    Global.talk_window.add("Gorgimer's pet, jump directly on top of its biggest ", 2);
                                    Global.talk_window.add("eye! Make sure you have armor on first! Then get rid of the ", 2);
                                    Global.talk_window.add("big eye and the main body with flash berry attacks from a safe ", 2);
                                    Global.talk_window.add("distance. Remember, get rid of the big eye first, and then the main body! ", 2);
                                    Global.talk_window.add("You should be able to overcome ", 2);
                                    Global.talk_window.add("the beast if you follow my advice. Good luck!", 2);
                                    Global.talk_window.interaction("");
                                    break;
                            }
                        }
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A floating walker (dont_drop) that keeps to its facing and reverses when blocked in the
        /// move pass, and gives the player a ride. terrain_nothing treats every tile without a
        /// handler as a wall for SQUID, so it stays among tiles that have a handler.
        /// </summary>
        public static void squid_program(sbyte message, short you, short it)
        {
            sbyte force_magnitude;
            short player_x;
            short player_y;
            short player_x_end;
            short player_y_end;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    dont_drop = true;
                    direction = old_direction;
                    if (Global.map.list.list[you].stats[(int)Stat.MISC].value > 0)
                    {
                        Global.map.list.list[you].stats[(int)Stat.MISC].value--;
                    }
                    // While going down, with the player resting or falling (JMPFORCE not above
                    // GRAVITY), a player whose 16 by 29 box overlaps the squid's box is given a
                    // downward push to keep up. The force is the squid's next speed, ACCELER + 1
                    // unless that exceeds SPEED, plus 4. Example: ACCELER 2 and SPEED 3 give 7.
                    if ((direction == (sbyte)Cons.DOWN) && (Global.map.list.list[0].stats[(int)Stat.JMPFORCE].value <= Global.map.list.list[0].stats[(int)Stat.GRAVITY].value))
                    {
                        player_x = Global.map.list.list[0].x;
                        player_y = Global.map.list.list[0].y;
                        player_x_end = (short)(player_x + 16);
                        player_y_end = (short)(player_y + 29);
                        if ((player_x < x_end) && (player_y < y_end) && (x < player_x_end) && (y < player_y_end))
                        {
                            force_magnitude = (sbyte)(Global.map.list.list[you].stats[(int)Stat.ACCELER].value);
                            force_magnitude++;
                            if (force_magnitude > Global.map.list.list[you].stats[(int)Stat.SPEED].value)
                            {
                                force_magnitude--;
                            }
                            force_magnitude += 4;
                            Global.map.list.list[0].forced_direction = (sbyte)Cons.DOWN;
                            Global.map.list.list[0].forced_magnitude = force_magnitude;
                        }
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        if ((Global.map.list.list[you].stats[(int)Stat.STUN].value == 0) && (Global.map.list.list[you].stats[(int)Stat.MISC].value == 0))
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = (short)Cons.TALK_TIME;

                            switch (Global.map.list.list[you].stats[(int)Stat.TALK].value)
                            {
                                case 1:
                                    Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                    Global.talk_window.add("     An ", 2);
                                    Global.talk_window.add("elf in water is no common sight! ", 2);
                                    Global.talk_window.add("You must be in trouble! Just ride on top of me and ", 2);
                                    Global.talk_window.add("you'll be dry in no time!", 2);
                                    Global.talk_window.interaction("");
                                    Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                    break;
                                case 2:
                                    Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                    Global.talk_window.add("     I've ", 2);
                                    Global.talk_window.add("never seen an elf in these waters before! ", 2);
                                    Global.talk_window.add("Ride on top of me and get out of the water before you hurt yourself!", 2);
                                    Global.talk_window.interaction("");
                                    Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                    break;
                            }
                        }

                        // When the player is the mover and lands on the squid in the gravity pass,
                        // the squid becomes solid and the player may be pushed back past its
                        // starting point, so the player rides on top.
                        if ((i == 0) && (vector_number == (byte)Cons.GRAVITY_VECTOR) && (direction == (sbyte)Cons.DOWN))
                        {
                            collision_dont_go_past_old_xy = false;
                            pushed_back = true;
                        }
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    // It reverses only for blocks in its own move pass, so it travels back and
                    // forth between obstacles.
                    if (vector_number == (byte)Cons.MOVE_VECTOR)
                    {
                        Global.map.list.list[you].direction = (sbyte)((Global.map.list.list[you].direction + 4) & 7);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A walker, through elf_program, that the player can ride. It talks once on contact. When
        /// the player moves into it the turtle is solid, and a landing on it queues a forced move
        /// in the turtle's direction at its speed, so the player is carried along. When the turtle
        /// is the mover and touches the player, it shoves the player in its direction at twice its
        /// speed, at least 4. Example: ACCELER 3 gives 6, ACCELER 1 gives 4.
        /// </summary>
        public static void turtle_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    elf_program(message, you, it);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        if ((Global.map.list.list[you].stats[(int)Stat.STUN].value == 0) && (Global.map.list.list[you].stats[(int)Stat.MISC].value == 0))
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = (short)Cons.TALK_TIME;
                            switch (Global.map.list.list[you].stats[(int)Stat.TALK].value)
                            {
                                case 1:
                                    Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                    Global.talk_window.add("     I ", 2);
                                    Global.talk_window.add("haven't talked to an elf in a long time! ", 2);
                                    Global.talk_window.add("Good luck in your travels! I hope I may be of some ", 2);
                                    Global.talk_window.add("service to you. Please feel free to ride on my back ", 2);
                                    Global.talk_window.add("anytime you feel inclined!", 2);
                                    Global.talk_window.interaction("");
                                    Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                    break;
                            }
                        }
                        if (i == 0)
                        {
                            pushed_back = true;
                            if ((vector_number == (byte)Cons.GRAVITY_VECTOR) && (direction == (sbyte)Cons.DOWN))
                            {
                                Global.map.list.list[i].forced_direction = Global.map.list.list[you].direction;
                                Global.map.list.list[i].forced_magnitude = (sbyte)(Global.map.list.list[you].stats[(int)Stat.ACCELER].value);
                            }
                        }
                        else
                        {
                            if (it == 0)
                            {
                                Global.map.list.list[it].forced_direction = Global.map.list.list[you].direction;
                                if ((Global.map.list.list[you].stats[(int)Stat.ACCELER].value << 1) < 4)
                                {
                                    Global.map.list.list[it].forced_magnitude = 4;
                                }
                                else
                                {
                                    Global.map.list.list[it].forced_magnitude = (sbyte)(Global.map.list.list[you].stats[(int)Stat.ACCELER].value << 1);
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Player missile. LIFE is its remaining lifetime in frames: it is lowered on each
        /// MOVE_MESSAGE, and the missile is removed when it reaches 0. The missile keeps its
        /// direction. On touching a creature-kind entry other than the player it leaves a BANG,
        /// deals 1 damage and is removed; other kinds do not stop it.
        /// </summary>
        public static void flashmis_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    Global.map.list.list[you].stats[(int)Stat.LIFE].value--;
                    if (Global.map.list.list[you].stats[(int)Stat.LIFE].value <= 0)
                    {
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    direction = old_direction;
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    // Player missiles only hit creatures (kind CREATURE_VALUE), never the player.
                    if ((Data.creature[Global.map.list.list[it].creature_number].kind == (sbyte)Cons.CREATURE_VALUE) && (it != 0))
                    {
                        Global.map.list.add_generic((byte)Creature.BANG, (ushort)(Global.map.list.list[you].x), (ushort)(Global.map.list.list[you].y));
                        Global.sound_list.play((short)Sound.SPLAT);
                        damage_creature(Global.map.list.list[you].x, Global.map.list.list[you].y, it, 1);
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enemy missile with the same lifetime rule. On touching the player it deals 1 damage
        /// through something_damage_player, so the player is unharmed during RECOVER, but the
        /// missile is removed either way.
        /// </summary>
        public static void smallmis_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    Global.map.list.list[you].stats[(int)Stat.LIFE].value--;
                    if (Global.map.list.list[you].stats[(int)Stat.LIFE].value <= 0)
                    {
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    direction = old_direction;
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        Global.map.list.add_generic((byte)Creature.BANG, (ushort)(Global.map.list.list[you].x), (ushort)(Global.map.list.list[you].y));
                        Global.sound_list.play((short)Sound.SPLAT);
                        something_damage_player(1);
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enemy missile that steers toward the player every frame, aiming 4 pixels below the
        /// player's top, and deals 3 damage. When it is aligned, find_direction returns -1 and it
        /// keeps its heading.
        /// </summary>
        public static void bigmis_program(sbyte message, short you, short it)
        {
            short aim_direction;

            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    Global.map.list.list[you].stats[(int)Stat.LIFE].value--;
                    if (Global.map.list.list[you].stats[(int)Stat.LIFE].value <= 0)
                    {
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    else
                    {
                        aim_direction = find_direction(Global.map.list.list[you].x, Global.map.list.list[you].y,
                            8, 8,
                            Global.map.list.list[0].x, (short)(Global.map.list.list[0].y + 4),
                            8, 8);
                        if (aim_direction >= 0)
                        {
                            direction = (sbyte)aim_direction;
                        }
                        else
                        {
                            direction = old_direction;
                        }
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        Global.map.list.add_generic((byte)Creature.BANG, (ushort)(Global.map.list.list[you].x), (ushort)(Global.map.list.list[you].y));
                        Global.sound_list.play((short)Sound.SPLAT);
                        something_damage_player(3);
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves like flashmis_program but hits creatures for 2; bombwall_program lets only this
        /// missile break its walls.
        /// </summary>
        public static void bombmis_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    flashmis_program(message, you, it);
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if ((Data.creature[Global.map.list.list[it].creature_number].kind == (sbyte)Cons.CREATURE_VALUE) && (it != 0))
                    {
                        Global.map.list.add_generic((byte)Creature.BANG, (ushort)(Global.map.list.list[you].x), (ushort)(Global.map.list.list[you].y));
                        Global.sound_list.play((short)Sound.SPLAT);
                        damage_creature(Global.map.list.list[you].x, Global.map.list.list[you].y, it, 2);
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Steers toward the nearest creature-kind entry that is not stunned and is not the player,
        /// measured by the sum of the x and y distances. On a tie the earlier entry in the list
        /// wins, because only a strictly smaller distance replaces the target. With no target it
        /// flies straight on, and its hits are handled as a flash missile's.
        /// </summary>
        public static void seekmis_program(sbyte message, short you, short it)
        {
            short creature_number;
            short distance;
            short j;
            short aim_direction;
            short creature_target;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    Global.map.list.list[you].stats[(int)Stat.LIFE].value--;
                    if (Global.map.list.list[you].stats[(int)Stat.LIFE].value <= 0)
                    {
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    else
                    {
                        creature_target = -1;
                        distance = 0;

                        for (j = 0; j < Global.map.list.total_creatures; j++)
                        {
                            creature_number = Global.map.list.list[j].creature_number;
                            if ((j != 0) && (creature_number >= 0) && (Data.creature[creature_number].kind == (sbyte)Cons.CREATURE_VALUE) && (Global.map.list.list[j].stats[(int)Stat.STUN].value == 0))
                            {
                                if (creature_target >= 0)
                                {
                                    aim_direction = (short)(System.Math.Abs(Global.map.list.list[you].x - Global.map.list.list[j].x) + System.Math.Abs(Global.map.list.list[you].y - Global.map.list.list[j].y));
                                    if (aim_direction < distance)
                                    {
                                        creature_target = j;
                                        distance = aim_direction;
                                    }
                                }
                                else
                                {
                                    creature_target = j;
                                    distance = (short)(System.Math.Abs(Global.map.list.list[you].x - Global.map.list.list[j].x) + System.Math.Abs(Global.map.list.list[you].y - Global.map.list.list[j].y));
                                }
                            }
                        }

                        if (creature_target >= 0)
                        {
                            aim_direction = find_direction(Global.map.list.list[you].x, Global.map.list.list[you].y,
                                  8, 8,
                                  Global.map.list.list[creature_target].x, (short)(Global.map.list.list[creature_target].y + 4),
                                  8, 8);
                            if (aim_direction >= 0)
                            {
                                direction = (sbyte)aim_direction;
                            }
                            else
                            {
                                direction = old_direction;
                            }
                        }
                        else
                        {
                            direction = old_direction;
                        }
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    flashmis_program(message, you, it);
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pickup on contact with the player. It awards the object's SCORE, then either moves this
        /// list entry into the inventory with a count of MISC, or, when the player already has that
        /// type, adds MISC to the stored count and deletes the entry. MISC is the quantity the
        /// pickup is worth.
        /// </summary>
        public static void object_program(sbyte message, short you, short it)
        {
            creature_list_node_object p;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        add_score(Global.map.list.list[you].stats[(int)Stat.SCORE].value);
                        // The inventory is searched before anything is deleted, because the type
                        // is read from this entry.
                        p = Global.map.list.list[it].search(Global.map.list.list[you].creature_number);
                        if (p == null)
                        {
                            if (!Global.map.list.delete_and_put((byte)you, ref p))
                            {
                                HaltHelp.restore_halt();
                            }
                            Global.map.list.list[it].get(p);
                            p.stats[(int)Stat.LIFE].value = p.stats[(int)Stat.MISC].value;
                        }
                        else
                        {
                            p.stats[(int)Stat.LIFE].value += p.stats[(int)Stat.MISC].value;
                            Global.map.list.delete_no_drop((byte)you);
                        }
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns the player into KNIGHT, shows a message, and removes the armor entry.
        /// </summary>
        public static void armor_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        Global.sound_list.play((short)Sound.ALLRIGHT);
                        Global.map.list.list[0].creature_number = (short)Creature.KNIGHT;
                        Global.talk_window.start(Global.map.list.list[0].creature_number, Global.map.list.list[0].direction, window_types.text, -1);
                        Global.talk_window.add("     You ", 2);
                        Global.talk_window.add("have found Gorgimer's armor and it fits you ", 2);
                        Global.talk_window.add("perfectly!", 2);
                        Global.talk_window.interaction("");
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For short-lived effects: the entry removes itself once the shared animation is back at
        /// 0. For an object-kind entry this means its cycle has just wrapped, because the object
        /// branch of move_all_creatures advances animation before it sends MOVE_MESSAGE.
        /// </summary>
        public static void one_cycle_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (animation == 0)
                    {
                        Global.map.list.delete_no_drop((byte)you);
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The castle owner. His idle animation mostly holds on frame 0, and contact runs the story
        /// kept in TALK. The first meeting drops the player into the dungeon. Later meetings check
        /// for the KNIGHT armor and either trade it for the CRYSTAL and send the player out, or
        /// send the player back down.
        /// </summary>
        public static void gorgimer_program(sbyte message, short you, short it)
        {
            string choice;
            short new_shoot;
            creature_list_node_object added_object = null;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    // On frame 0, 95 times in 100, the stored frame is set to -1, so the next
                    // increment lands on 0 again; the animation moves on only in the other 5.
                    if ((animation == 0) && (random_gen(100) < 95))
                    {
                        Global.map.list.list[you].animation--;
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        switch (Global.map.list.list[you].stats[(int)Stat.TALK].value)
                        {
                            case 1:
                                Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                Global.talk_window.add("     I ", 2);
                                Global.talk_window.add("could have sworn I put up about one hundred signs saying, \"Visitors NOT Welcome,\" ", 2);
                                Global.talk_window.add("and yet it seems that I have a visitor! Maybe I should put a couple more signs up. ", 2);
                                Global.talk_window.add("By the way, how much did you pay the draw bridge guard? ", 2);
                                Global.talk_window.add("If it was more than 5 gems, then you got robbed.", 2);
                                Global.talk_window.add("", 2);
                                Global.talk_window.add("     I'm ", 2);
                                Global.talk_window.add("Gorgimer if you haven't figured out by now. I'm kind of in ", 2);
                                Global.talk_window.add("a fix because my irritating cousin, Mortimer, needs a suit of armor from me ", 2);
                                Global.talk_window.add("that I borrowed awhile ago. Unfortunately, I have lost the armor in my castle ", 2);
                                Global.talk_window.add("dungeons and I am too old to go scampering around looking for it. ", 2);
                                Global.talk_window.add("So, since you are trespassing and you did interrupt my work, it's ", 2);
                                Global.talk_window.add("only fair that I throw you into ", 2);
                                Global.talk_window.add("my dungeon and have you scamper around for me!", 2);
                                Global.talk_window.add("", 2);
                                Global.talk_window.add("     If ", 2);
                                Global.talk_window.add("you actually ", 2);
                                Global.talk_window.add("survive the dungeons and bring back the armor, then I'll consider ", 2);
                                Global.talk_window.add("doing you a service. But, till then, I'll tell my cousin I'm ", 2);
                                Global.talk_window.add("hard at work on his problem! Ha ha ha! You must understand that ", 2);
                                Global.talk_window.add("it's nothing personal. You just happen to be here right at ", 2);
                                Global.talk_window.add("the wrong time. Good bye and have fun in the dark!", 2);
                                Global.talk_window.interaction("");
                                // Teleports the player 80 pixels down. teleported is read by
                                // move_all_creatures for the current mover, and that is the
                                // player, since the player walked into him. GORGTELE effects mark
                                // both ends of the jump.
                                Global.map.list.add_generic((byte)Creature.GORGTELE, (ushort)(Global.map.list.list[0].x), (ushort)(Global.map.list.list[0].y));
                                teleported = true;
                                teleport_x = Global.map.list.list[0].x;
                                teleport_y = (short)(Global.map.list.list[0].y + 80);
                                Global.map.list.add_generic((byte)Creature.GORGTELE, (ushort)(teleport_x), (ushort)(teleport_y));
                                Global.sound_list.play((short)Sound.TELESND);
                                Global.sound_list.wait();
                                Global.map.list.list[you].animation = 1;
                                // Shows frame 1, so the hold on frame 0 does not start again until
                                // the cycle wraps.
                                Global.map.list.list[you].shape_number = (short)(Data.creature[Global.map.list.list[you].creature_number].shape_number + Global.map.list.list[you].animation);
                                Global.map.list.list[you].stats[(int)Stat.TALK].value = 2;
                                break;
                            case 2:
                                if (Global.map.list.list[0].creature_number == (short)Creature.KNIGHT)
                                {
                                    Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.multiple_choice, -1);
                                    Global.talk_window.add("     Well, ", 2);
                                    Global.talk_window.add("I'll be darn! Somebody actually made it out of ", 2);
                                    Global.talk_window.add("my dungeon! And with the armor that my cousin has been looking ", 2);
                                    Global.talk_window.add("for! Amazing! Will you give me the armor?", 2);
                                    Global.talk_window.add("", 2);
                                    Global.talk_window.add("", 2);
                                    Global.talk_window.add("Yes", 3);
                                    Global.talk_window.add("No", 3);
                                    choice = Global.talk_window.interaction("");
                                    if (choice == "Yes")
                                    {
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     I've ", 2);
                                        Global.talk_window.add("heard about the problems that the trolls are causing the elf ", 2);
                                        Global.talk_window.add("village and I'm sure that's why you're here right now. ", 2);
                                        Global.talk_window.add("I've made an object for you to use against the trolls. It is ", 2);
                                        Global.talk_window.add("a crystal that produces its own light. If you place the crystal ", 2);
                                        Global.talk_window.add("in the troll statue in the troll caves, then it will shine so brightly that ", 2);
                                        Global.talk_window.add("all the trolls will be stunned. Thanks for the armor! Now please ", 2);
                                        Global.talk_window.add("leave my castle before I make another pet!", 2);
                                        Global.talk_window.interaction("");
                                        new_shoot = Global.map.list.add_generic((byte)Creature.CRYSTAL, 0, 0);
                                        if (!Global.map.list.delete_and_put((byte)new_shoot, ref added_object))
                                        {
                                            HaltHelp.restore_halt();
                                        }
                                        Global.map.list.list[0].get(added_object);
                                        Global.map.list.add_generic((byte)Creature.GORGTELE, (ushort)(Global.map.list.list[0].x), (ushort)(Global.map.list.list[0].y));
                                        // The armor is given up, with the player back to its
                                        // chosen kind, and the CRYSTAL that endterr_program
                                        // requires is received.
                                        Global.map.list.list[0].creature_number = Global.player_kind;
                                        teleported = true;
                                        teleport_x = 928;
                                        teleport_y = 376;
                                        Global.map.list.add_generic((byte)Creature.GORGTELE, (ushort)(teleport_x), (ushort)(teleport_y));
                                        Global.sound_list.play((short)Sound.TELESND);
                                        Global.sound_list.wait();
                                        Global.map.list.list[you].stats[(int)Stat.TALK].value = 0;
                                    }
                                    else
                                    {
                                        Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                        Global.talk_window.add("     Well ", 2);
                                        Global.talk_window.add("if that's the way you want to be, go back to my ", 2);
                                        Global.talk_window.add("dungeon until you feel more willing to compromise!", 2);
                                        Global.talk_window.interaction("");
                                        Global.map.list.add_generic((byte)Creature.GORGTELE, (ushort)(Global.map.list.list[0].x), (ushort)(Global.map.list.list[0].y));
                                        teleported = true;
                                        teleport_x = Global.map.list.list[0].x;
                                        teleport_y = (short)(Global.map.list.list[0].y + 80);
                                        Global.map.list.add_generic((byte)Creature.GORGTELE, (ushort)(teleport_x), (ushort)(teleport_y));
                                        Global.sound_list.play((short)Sound.TELESND);
                                        Global.sound_list.wait();
                                    }

                                    Global.map.list.list[you].animation = 1;
                                    Global.map.list.list[you].shape_number = (short)(Data.creature[Global.map.list.list[you].creature_number].shape_number + Global.map.list.list[you].animation);
                                }
                                else
                                {
                                    Global.talk_window.start(Global.map.list.list[you].creature_number, Global.map.list.list[you].direction, window_types.text, -1);
                                    Global.talk_window.add("     I ", 2);
                                    Global.talk_window.add("thought I told you to bring me the armor!", 2);
                                    Global.talk_window.interaction("");
                                    Global.map.list.add_generic((byte)Creature.GORGTELE, (ushort)(Global.map.list.list[0].x), (ushort)(Global.map.list.list[0].y));
                                    teleported = true;
                                    teleport_x = Global.map.list.list[0].x;
                                    teleport_y = (short)(Global.map.list.list[0].y + 80);
                                    Global.map.list.add_generic((byte)Creature.GORGTELE, (ushort)(teleport_x), (ushort)(teleport_y));
                                    Global.sound_list.play((short)Sound.TELESND);
                                    Global.sound_list.wait();
                                    Global.map.list.list[you].animation = 1;
                                    Global.map.list.list[you].shape_number = (short)(Data.creature[Global.map.list.list[you].creature_number].shape_number + Global.map.list.list[you].animation);
                                }
                                break;
                        }
                    }
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handler for the player in its DEATH form, which damage_player sets. Once its animation
        /// is back at 0 the player is hidden and the game-over popup is requested. While the popup
        /// is up, Esc or the joystick menu button closes it and sets player_dead.
        /// </summary>
        public static void death_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (Global.options.joystick_on)
                    {
                        Global.joystick.read();
                    }
                    if (Global.game_over_popup)
                    {
                        if ((Global.keyboard.key((byte)KeyCons.ESC_KEY)) || ((Global.options.joystick_on) && (Global.joystick.esc_button())))
                        {
                            Global.game_over_popup = false;
                            Global.player_dead = true;
                            Global.sound_list.play((short)Sound.ATTCKSND);
                            // break leaves the switch, so the animation check is skipped for this
                            // frame.
                            break;
                        }
                    }
                    if (animation == 0)
                    {
                        Global.map.list.list[0].draw = false;
                        Global.game_over_popup = true;
                        Global.SetPresence((Microsoft.Xna.Framework.GamerServices.GamerPresenceMode)49);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hops toward the player horizontally. Up, down and no direction keep the old facing, and
        /// diagonals are flattened to LEFT or RIGHT. When JUMP is 0 or the spring is on the ground
        /// it starts a new jump, like the player's take-off; otherwise the jump force grows by
        /// JUMP_DELTA up to 16. Because landing resets JUMP, it bounces without stopping. Touching
        /// the player does contact damage.
        /// </summary>
        public static void spring_program(sbyte message, short you, short it)
        {
            short jump_force;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    sbyte spring_direction = find_direction(Global.map.list.list[you].x, Global.map.list.list[you].y,
                        8, 8,
                        Global.map.list.list[0].x, Global.map.list.list[0].y,
                        8, 16);
                    switch (spring_direction)
                    {
                        case -1:
                        case (sbyte)Cons.UP:
                        case (sbyte)Cons.DOWN:
                            spring_direction = old_direction;
                            break;
                        case (sbyte)Cons.DOWN_LEFT:
                        case (sbyte)Cons.UP_LEFT:
                            spring_direction = (sbyte)Cons.LEFT;
                            break;
                        case (sbyte)Cons.UP_RIGHT:
                        case (sbyte)Cons.DOWN_RIGHT:
                            spring_direction = (sbyte)Cons.RIGHT;
                            break;
                    }
                    direction = spring_direction;
                    if ((Global.map.list.list[you].stats[(int)Stat.JUMP].value == 0) || (Global.map.list.list[you].stats[(int)Stat.GRAVITY].value == 0))
                    {
                        Global.sound_list.play((short)Sound.SPRNGSND);
                        Global.map.list.list[you].stats[(int)Stat.JUMP].value = 1;
                        direction = -1;
                        Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value = (short)Cons.START_JMPFORCE;
                        Global.map.list.list[you].flags[(int)Flag.DUCK] = true;
                    }
                    else
                    {
                        jump_force = Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value;
                        jump_force += (int)Cons.JUMP_DELTA;
                        if (jump_force > 16)
                        {
                            jump_force = 16;
                        }
                        Global.map.list.list[you].stats[(int)Stat.JMPFORCE].value = jump_force;
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        creature_damage_player(you);
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rises with a random drift: up-left 1 time in 4, straight up 2 in 4, up-right 1 in 4. It
        /// is removed when pushed back. terrain_nothing removes a bubble on any tile without a
        /// handler, and wall_program blocks BUBBLE, which leads here.
        /// </summary>
        public static void bubble_program(sbyte message, short you, short it)
        {
            short random;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    random = random_gen(4);
                    switch (random)
                    {
                        case 0:
                            direction = (sbyte)Cons.UP_LEFT;
                            break;
                        case 1:
                        case 2:
                            direction = (sbyte)Cons.UP;
                            break;
                        case 3:
                            direction = (sbyte)Cons.UP_RIGHT;
                            break;
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    Global.map.list.delete_no_drop((byte)you);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves back and forth. BEHAVIOR counts frames, and once the count passes LIFE the
        /// direction reverses and counting restarts. Example: LIFE 20 reverses on every 21st frame.
        /// missile_accelerate restarts a missile-kind mover's speed at 1 after each turn. It
        /// carries or shoves the player in the same way as turtle_program.
        /// </summary>
        public static void swing_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    missile_accelerate = true;
                    Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value++;
                    if (Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value > Global.map.list.list[you].stats[(int)Stat.LIFE].value)
                    {
                        Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value = 0;
                        direction = (sbyte)((old_direction + 4) & 7);
                    }
                    else
                    {
                        direction = old_direction;
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (i == 0)
                    {
                        pushed_back = true;
                        if ((vector_number == (byte)Cons.GRAVITY_VECTOR) && (direction == (sbyte)Cons.DOWN))
                        {
                            Global.map.list.list[i].forced_direction = Global.map.list.list[you].direction;
                            Global.map.list.list[i].forced_magnitude = (sbyte)(Global.map.list.list[you].stats[(int)Stat.ACCELER].value);
                        }
                    }
                    else
                    {
                        if (it == 0)
                        {
                            Global.map.list.list[it].forced_direction = Global.map.list.list[you].direction;
                            if ((Global.map.list.list[you].stats[(int)Stat.ACCELER].value << 1) < 4)
                            {
                                Global.map.list.list[it].forced_magnitude = 4;
                            }
                            else
                            {
                                Global.map.list.list[it].forced_magnitude = (sbyte)(Global.map.list.list[you].stats[(int)Stat.ACCELER].value << 1);
                            }
                        }
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Platform of the balloon. missile_accelerate makes a missile-kind mover gain speed
        /// gradually instead of moving at full SPEED.
        /// </summary>
        public static void board_program(sbyte message, short you, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    // While the player is standing on it (flags[(int)Flag.DUCK]), or while it is below y 464,
                    // the board rises until y 164, where it stops. Otherwise it sinks. Stat 10
                    // repeats the sound every 11 frames.
                    if ((Global.map.list.list[you].flags[(int)Flag.DUCK]) || (Global.map.list.list[you].y > 464))
                    {
                        if (Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value == 0)
                        {
                            Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value = 10;
                            Global.sound_list.play((short)Sound.BALLSND);
                        }
                        else
                        {
                            Global.map.list.list[you].stats[(int)Stat.BEHAVIOR].value--;
                        }
                        if (Global.map.list.list[you].y > 164)
                        {
                            Global.map.list.list[you].flags[(int)Flag.DUCK] = false;
                            direction = (sbyte)Cons.UP;
                        }
                        else
                        {
                            Global.map.list.list[you].flags[(int)Flag.DUCK] = false;
                            direction = -1;
                        }
                    }
                    else
                    {
                        direction = (sbyte)Cons.DOWN;
                    }
                    missile_accelerate = true;
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    // When the player lands on it during the gravity pass, the board is marked as
                    // stood on through its own DUCK flag and becomes solid, and the player may be
                    // pushed past its starting point so it rides up with the board.
                    if ((i == 0) && (vector_number == (byte)Cons.GRAVITY_VECTOR) && (direction == (sbyte)Cons.DOWN))
                    {
                        Global.map.list.list[you].flags[(int)Flag.DUCK] = true;
                        collision_dont_go_past_old_xy = false;
                        pushed_back = true;
                    }
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each balloon part copies the direction of the next creature in the list (you + 1):
        /// AIR2 follows the board (AIR3) and AIR1 follows AIR2. Both watch the board's height,
        /// so AIR1 checks two entries ahead.
        /// </summary>
        public static void follow_balloon_program(sbyte message, short you, short it)
        {
            bool keep_following;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    keep_following = true;
                    switch (what)
                    {
                        case (short)Creature.AIR1:
                            if (Global.map.list.list[you + 2].y <= 164)
                            {
                                keep_following = false;
                            }
                            break;
                        case (short)Creature.AIR2:
                            if (Global.map.list.list[you + 1].y <= 164)
                            {
                                keep_following = false;
                            }
                            break;
                    }
                    // When the board reaches y 164 or less, each part follows for one more frame
                    // (MISC becomes 1) and then stops; MISC goes back to 0 whenever following
                    // resumes. what is this part's own creature number, since the part is the
                    // mover when it gets MOVE_MESSAGE.
                    if (keep_following)
                    {
                        Global.map.list.list[you].stats[(int)Stat.MISC].value = 0;
                        direction = Global.map.list.list[you + 1].direction;
                    }
                    else
                    {
                        if (Global.map.list.list[you].stats[(int)Stat.MISC].value == 1)
                        {
                            direction = -1;
                        }
                        else
                        {
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = 1;
                            direction = Global.map.list.list[you + 1].direction;
                        }
                    }
                    missile_accelerate = true;
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// True when list entry it holds one of the five unpressed button types. button_program
        /// uses it to find where a run of adjacent button entries starts and ends.
        /// </summary>
        public static bool is_a_button(short it)
        {
            bool result;
            switch (Global.map.list.list[it].creature_number)
            {
                case (short)Creature.REDBUT:
                case (short)Creature.GRNBUT:
                case (short)Creature.CYNBUT:
                case (short)Creature.PURBUT:
                case (short)Creature.BLUEBUT:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Sequence puzzle over a run of consecutive button entries in the list, with MISC 1
        /// marking a pressed button. Touching the next button in order lights it, and lighting the
        /// last one opens the first YELLDOOR found together with the YELLDOOR tiles below it.
        /// Touching a button out of order plays WRONG and clears the whole run.
        /// </summary>
        public static void button_program(sbyte message, short you, short it)
        {
            short chain_index;
            short button_x;
            short button_y;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    break;
                case (sbyte)ProgramCons.PUSHED_BACK_MESSAGE:
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        button_x = Global.map.list.list[you].x;
                        button_y = Global.map.list.list[you].y;
                        // Correct press: this button is off and either starts the run or follows a
                        // pressed button. Example with buttons at entries 10, 11 and 12: touching
                        // 10, then 11, then 12 lights each one, and lighting 12 also opens the
                        // door.
                        if ((Global.map.list.list[you].stats[(int)Stat.MISC].value == 0) && ((!is_a_button((short)(you - 1))) || (Global.map.list.list[you - 1].stats[(int)Stat.MISC].value == 1)))
                        {
                            Global.sound_list.play((short)Sound.CORRECT);
                            switch (Global.map.list.list[you].creature_number)
                            {
                                case (short)Creature.REDBUT:
                                    Global.map.list.add_generic((byte)Creature.REDBUTON, (ushort)(button_x), (ushort)(button_y));
                                    break;
                                case (short)Creature.GRNBUT:
                                    Global.map.list.add_generic((byte)Creature.GRNBUTON, (ushort)(button_x), (ushort)(button_y));
                                    break;
                                case (short)Creature.CYNBUT:
                                    Global.map.list.add_generic((byte)Creature.CYNBUTON, (ushort)(button_x), (ushort)(button_y));
                                    break;
                                case (short)Creature.PURBUT:
                                    Global.map.list.add_generic((byte)Creature.PURBUTON, (ushort)(button_x), (ushort)(button_y));
                                    break;
                                case (short)Creature.BLUEBUT:
                                    Global.map.list.add_generic((byte)Creature.BLUBUTON, (ushort)(button_x), (ushort)(button_y));
                                    break;
                            }
                            Global.map.list.list[you].stats[(int)Stat.MISC].value = 1;
                            if ((!is_a_button((short)(you + 1))) && (Global.map.find((byte)Terrain.YELLDOOR, ref button_x, ref button_y)))
                            {
                                do
                                {
                                    Global.map.put((byte)Terrain.BACKGRND, button_x, button_y);
                                    button_y++;
                                } while (Global.map.grid[button_x, button_y] == (short)Terrain.YELLDOOR);
                            }
                        }
                        else if ((Global.map.list.list[you].stats[(int)Stat.MISC].value != 1) || ((is_a_button((short)(you + 1))) && (Global.map.list.list[you + 1].stats[(int)Stat.MISC].value != 0)))
                        {
                            // Wrong press: the button is off but out of order, or it is on while a
                            // later button is also on. Standing on the most recently lit button,
                            // which is on while the next is off, matches neither branch and does
                            // nothing. Example: touching 11 first finds 10 off, so 12, 11 and 10
                            // are all cleared.
                            Global.sound_list.play((short)Sound.WRONG);
                            // The first loop moves chain_index to the last button of the run; the
                            // second walks back over every button entry, clearing MISC.
                            for (chain_index = you; is_a_button((short)(chain_index + 1)); chain_index++)
                            {
                            }
                            for (; is_a_button(chain_index); chain_index--)
                            {
                                Global.map.list.list[chain_index].stats[(int)Stat.MISC].value = 0;
                            }
                            // Spawns the off-state entry matching the touched button's colour; the
                            // ON types listed produce nothing.
                            switch (Global.map.list.list[you].creature_number)
                            {
                                case (short)Creature.REDBUTON:
                                case (short)Creature.GRNBUTON:
                                case (short)Creature.CYNBUTON:
                                case (short)Creature.PURBUTON:
                                    break;
                                case (short)Creature.REDBUT:
                                    Global.map.list.add_generic((byte)Creature.REDBUTOF, (ushort)(button_x), (ushort)(button_y));
                                    break;
                                case (short)Creature.GRNBUT:
                                    Global.map.list.add_generic((byte)Creature.GRNBUTOF, (ushort)(button_x), (ushort)(button_y));
                                    break;
                                case (short)Creature.CYNBUT:
                                    Global.map.list.add_generic((byte)Creature.CYNBUTOF, (ushort)(button_x), (ushort)(button_y));
                                    break;
                                case (short)Creature.PURBUT:
                                    Global.map.list.add_generic((byte)Creature.PURBUTOF, (ushort)(button_x), (ushort)(button_y));
                                    break;
                                case (short)Creature.BLUEBUT:
                                    Global.map.list.add_generic((byte)Creature.BLUBUTOF, (ushort)(button_x), (ushort)(button_y));
                                    break;
                            }
                        }
                    }
                    break;
                case (sbyte)ProgramCons.STUN_MESSAGE:
                    break;
                case (sbyte)ProgramCons.FALL_MESSAGE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Solid tile. During the scan (MOVE) it pushes creature-kind movers and bubbles out of the
        /// tile. After the position settles (COLLISION) any missile-kind mover touching it is
        /// removed, with a BANG and a sound for the five listed missile types. Movers of other
        /// kinds are not blocked by it during the scan.
        /// </summary>
        public static void wall_program(sbyte message, short it)
        {
            short grid_x;
            short grid_y;
            short grid_x_end;
            short grid_y_end;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    // Solid for creatures (kind CREATURE_VALUE) and for bubbles. It steps x/y back one unit
                    // at a time against the direction until the box no longer overlaps this tile.
                    if ((creature_kind == (sbyte)Cons.CREATURE_VALUE) || (what == (short)Creature.BUBBLE))
                    {
                        grid_x = (short)(terrain_x << 4);
                        grid_y = (short)(terrain_y << 4);
                        grid_x_end = (short)(grid_x + 16);
                        grid_y_end = (short)(grid_y + 16);
                        // With no direction there is nothing to step back along, so a creature
                        // standing still inside the tile is not pushed. The loop steps back one
                        // dir_x and dir_y step at a time and stops at the first position where the
                        // box no longer overlaps the tile.
                        if (direction >= 0)
                        {
                            do
                            {
                                x -= Global.dir_x[direction];
                                x_end -= Global.dir_x[direction];
                                y -= Global.dir_y[direction];
                                y_end -= Global.dir_y[direction];
                            } while ((x < grid_x_end) && (x_end > grid_x) && (y < grid_y_end) && (y_end > grid_y));

                            pushed_back = true;
                        }
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (creature_kind == (sbyte)Cons.MISSILE_VALUE)
                    {
                        switch (what)
                        {
                            case (short)Creature.BOMBMIS:
                            case (short)Creature.SEEKMIS:
                            case (short)Creature.FLASHMIS:
                            case (short)Creature.BIGMIS:
                            case (short)Creature.SMALLMIS:
                                Global.map.list.add_generic((byte)Creature.BANG, (ushort)x, (ushort)y);
                                Global.sound_list.play((short)Sound.SPLAT);
                                break;
                        }
                        // The missile is removed even when it is not one of the five listed types.
                        Global.map.list.delete_no_drop((byte)it);
                    }
                    break;
            }
        }

        /// <summary>
        /// Default tile handler for both messages. It removes a bubble touching such a tile and
        /// acts as a wall for SQUID; other movers are unaffected.
        /// </summary>
        public static void terrain_nothing(sbyte message, short it)
        {
            if (what == (short)Creature.BUBBLE)
            {
                Global.map.list.delete_no_drop((byte)it);
            }
            if (what == (short)Creature.SQUID)
            {
                wall_program(message, it);
            }
        }
        /// <summary>
        /// One-way platform. Only in the gravity pass, and only when the box's bottom was at or
        /// above the tile's top (terrain_y * 16) at the start of the pass, the box is set down on
        /// top; rising from below or walking through is not blocked. Example: row 10 has its top at
        /// 160; old_y_end 158 with y_end 165 moves y up by 5.
        /// </summary>
        public static void branch_program(sbyte message, short it)
        {
            short branch_div;

            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (vector_number == (byte)Cons.GRAVITY_VECTOR)
                    {
                        branch_div = (short)(terrain_y << 4);
                        if (old_y_end <= branch_div)
                        {
                            y = (short)(y - (y_end - branch_div));
                            pushed_back = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Like branch_program, but with the surface some pixels into the tile: 2 for CLOUD, 8 for
        /// STAIR2, 6 for LADDER, and 0 for any other tile that uses this handler. The box must also
        /// reach below the surface. Example: a LADDER tile in row 10 has its surface at 166;
        /// old_y_end 164 with y_end 170 lifts y by 4.
        /// </summary>
        public static void cloud_program(sbyte message, short it)
        {
            short cloud_div = 0;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (vector_number == (byte)Cons.GRAVITY_VECTOR)
                    {
                        switch (Global.map.grid[terrain_x, terrain_y])
                        {
                            case (byte)Terrain.CLOUD:
                                cloud_div = 2;
                                break;
                            case (byte)Terrain.STAIR2:
                                cloud_div = 8;
                                break;
                            case (byte)Terrain.LADDER:
                                cloud_div = 6;
                                break;
                        }
                        cloud_div += (short)(terrain_y << 4);
                        if ((old_y_end <= cloud_div) && (y_end > cloud_div))
                        {
                            y = (short)(y - (y_end - cloud_div));
                            pushed_back = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Gate tile. When a standing player who carries GATEPASS touches it, the lowest GATE tile
        /// of the column becomes OPENGATE, so the gate opens one tile per frame of contact, from
        /// the bottom up. It still acts as a wall during that frame.
        /// </summary>
        public static void gate_program(sbyte message, short it)
        {
            short gate_y;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if ((it == 0) && (Global.map.list.list[it].stats[(int)Stat.GRAVITY].value == 0) && (Global.map.list.list[it].search((short)Creature.GATEPASS) != null))
                    {
                        gate_y = terrain_y;
                        while (Global.map.grid[terrain_x, gate_y + 1] == (short)Terrain.GATE)
                        {
                            gate_y++;
                        }
                        Global.map.grid[terrain_x, gate_y] = (byte)Terrain.OPENGATE;
                        // The variant shape after the animation shapes is used when the opened
                        // tile stands on GROUND.
                        if (Global.map.grid[terrain_x, gate_y + 1] == (short)Terrain.GROUND)
                        {
                            Global.map.shape_grid[terrain_x, gate_y] = (short)(Data.terrain[(int)Terrain.OPENGATE].shape_number + Data.terrain[(int)Terrain.OPENGATE].animation_shapes);
                        }
                        else
                        {
                            Global.map.shape_grid[terrain_x, gate_y] = Data.terrain[(int)Terrain.OPENGATE].shape_number;
                        }
                        Global.map.init_shape_count_line(gate_y);
                    }
                    wall_program(message, it);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    wall_program(message, it);
                    break;
            }
        }

        /// <summary>
        /// Slope whose surface goes down one pixel for each pixel to the right, from the tile's
        /// top-left corner. A creature-kind mover is lifted until the bottom of its box sits on the
        /// surface under its left edge. A missile below the surface explodes on COLLISION. Example:
        /// the tile at (5, 10) has its corner at (80, 160); a box at x 86 with y_end 170 meets a
        /// surface of 166 and is lifted 4.
        /// </summary>
        public static void hill_right_diagonal_program(sbyte message, short it)
        {
            short grid_x;
            short grid_y;
            short own_y;
            short original_y;
            short grid_y_delta;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (creature_kind == (sbyte)Cons.CREATURE_VALUE)
                    {
                        grid_x = (short)(terrain_x << 4);
                        grid_y = (short)(terrain_y << 4);
                        if (x < grid_x)
                        {
                            own_y = grid_y;
                        }
                        else
                        {
                            own_y = (short)(grid_y + (x - grid_x));
                        }
                        if (y_end > own_y)
                        {
                            grid_y_delta = (short)(own_y - y_end);
                            original_y = y;
                            y = (short)(y + grid_y_delta);
                            y_end = (short)(y_end + grid_y_delta);
                            if (y != original_y)
                            {
                                pushed_back = true;
                            }
                        }
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (creature_kind == (sbyte)Cons.MISSILE_VALUE)
                    {
                        grid_x = (short)(terrain_x << 4);
                        grid_y = (short)(terrain_y << 4);
                        if (x < grid_x)
                        {
                            own_y = grid_y;
                        }
                        else
                        {
                            own_y = (short)(grid_y + (x - grid_x));
                        }
                        if (y_end > own_y)
                        {
                            switch (what)
                            {
                                case (short)Creature.BOMBMIS:
                                case (short)Creature.SEEKMIS:
                                case (short)Creature.FLASHMIS:
                                case (short)Creature.BIGMIS:
                                case (short)Creature.SMALLMIS:
                                    Global.map.list.add_generic((byte)Creature.BANG, (ushort)(x), (ushort)(y));
                                    Global.sound_list.play((short)Sound.SPLAT);
                                    break;
                            }
                            Global.map.list.delete_no_drop((byte)it);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirror of hill_right_diagonal_program: the surface goes down to the left from the tile's
        /// top-right corner and is measured at the box's right edge, x_end. Example: the tile at
        /// (5, 10) has its right edge at 96 and top at 160; x_end 90 meets a surface of 166.
        /// </summary>
        public static void hill_left_diagonal_program(sbyte message, short it)
        {
            short grid_x;
            short grid_y;
            short own_y;
            short original_y;
            short grid_y_delta;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (creature_kind == (sbyte)Cons.CREATURE_VALUE)
                    {
                        grid_x = (short)(terrain_x << 4);
                        grid_y = (short)(terrain_y << 4);
                        grid_x += 16;
                        if (x_end > grid_x)
                        {
                            own_y = grid_y;
                        }
                        else
                        {
                            own_y = (short)(grid_y + (grid_x - x_end));
                        }
                        if (y_end > own_y)
                        {
                            grid_y_delta = (short)(own_y - y_end);
                            original_y = y;
                            y = (short)(y + grid_y_delta);
                            y_end = (short)(y_end + grid_y_delta);
                            if (y != original_y)
                            {
                                pushed_back = true;
                            }
                        }
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (creature_kind == (sbyte)Cons.MISSILE_VALUE)
                    {
                        grid_x = (short)(terrain_x << 4);
                        grid_y = (short)(terrain_y << 4);
                        grid_x += 16;
                        if (x_end > grid_x)
                        {
                            own_y = grid_y;
                        }
                        else
                        {
                            own_y = (short)(grid_y + (grid_x - x_end));
                        }
                        if (y_end > own_y)
                        {
                            switch (what)
                            {
                                case (short)Creature.BOMBMIS:
                                case (short)Creature.SEEKMIS:
                                case (short)Creature.FLASHMIS:
                                case (short)Creature.BIGMIS:
                                case (short)Creature.SMALLMIS:
                                    Global.map.list.add_generic((byte)Creature.BANG, (ushort)x, (ushort)y);
                                    Global.sound_list.play((short)Sound.SPLAT);
                                    break;
                            }
                            Global.map.list.delete_no_drop((byte)it);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Water tile. Birds and bats treat it as a wall. On COLLISION it slows the mover, makes
        /// most creatures sink slowly, lets turtles float, splashes when something falls in from
        /// above, and drowns a player who stands in it.
        /// </summary>
        public static void water_program(sbyte message, short it)
        {
            short half_stride;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if ((what == (short)Creature.BIRD) || (what == (short)Creature.BAT))
                    {
                        wall_program(message, it);
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    // Speed is capped below half of SPEED. Terrain handlers are called with it
                    // equal to i, so both indices refer to the mover. Example: SPEED 6 caps
                    // ACCELER at 2, so the walking step moves 3.
                    if (Global.map.list.list[it].stats[(int)Stat.SPEED].value > 1)
                    {
                        half_stride = (short)(Global.map.list.list[i].stats[(int)Stat.SPEED].value >> 1);
                        if (Global.map.list.list[it].stats[(int)Stat.ACCELER].value > half_stride - 1)
                        {
                            Global.map.list.list[it].stats[(int)Stat.ACCELER].value = (short)(half_stride - 1);
                        }
                    }
                    // dont_drop is read when the move pass ends, after this COLLISION call, so a
                    // turtle skips the gravity pass. Other movers have JMPFORCE capped at 15 and
                    // GRAVITY kept within 5 of JMPFORCE, which keeps their sinking slow.
                    if (what == (short)Creature.TURTLE)
                    {
                        dont_drop = true;
                    }
                    else
                    {
                        if (Global.map.list.list[it].stats[(int)Stat.JMPFORCE].value > 15)
                        {
                            Global.map.list.list[it].stats[(int)Stat.JMPFORCE].value = 15;
                        }
                        if (Global.map.list.list[it].stats[(int)Stat.GRAVITY].value > Global.map.list.list[it].stats[(int)Stat.JMPFORCE].value + 5)
                        {
                            Global.map.list.list[it].stats[(int)Stat.GRAVITY].value = (short)(Global.map.list.list[it].stats[(int)Stat.JMPFORCE].value + 5);
                        }
                    }
                    // A splash happens only on entry: the tile above is not water, and this is a
                    // falling gravity pass of 2 pixels or more. The splash is placed 13 pixels
                    // above the top of the tile.
                    if ((Global.map.grid[terrain_x, terrain_y - 1] != (short)Terrain.WATER) && (vector_number == (byte)Cons.GRAVITY_VECTOR) && (direction == (sbyte)Cons.DOWN) && (magnitude >= 2))
                    {
                        Global.sound_list.play((short)Sound.WATSPLSH);
                        Global.map.list.add_generic((byte)Creature.SPLASH, (ushort)(Global.map.list.list[it].x), (ushort)((terrain_y << 4) - 13));
                    }
                    // A player with GRAVITY 0 is standing in the water and drowns. Each time
                    // RECOVER is back at 0, three bubbles appear at the mouth, with an x offset of
                    // 2 or 7 depending on the facing row, and 1 damage is dealt.
                    if ((it == 0) && (Global.map.list.list[it].stats[(int)Stat.GRAVITY].value == 0))
                    {
                        if (Global.map.list.list[it].stats[(int)Stat.RECOVER].value == 0)
                        {
                            if (Global.dir_move[Global.map.list.list[it].direction] == 0)
                            {
                                Global.map.list.add_generic((byte)Creature.BUBBLE, (ushort)(Global.map.list.list[it].x + 2),
                                    (ushort)(Global.map.list.list[it].y + 6));
                                Global.map.list.add_generic((byte)Creature.BUBBLE, (ushort)(Global.map.list.list[it].x + 2 - 1),
                                    (ushort)(Global.map.list.list[it].y + 6 - 1));
                                Global.map.list.add_generic((byte)Creature.BUBBLE, (ushort)(Global.map.list.list[it].x + 2 + 1),
                                    (ushort)(Global.map.list.list[it].y + 6 - 1));
                            }
                            else
                            {
                                Global.map.list.add_generic((byte)Creature.BUBBLE, (ushort)(Global.map.list.list[it].x + 7),
                                    (ushort)(Global.map.list.list[it].y + 6));
                                Global.map.list.add_generic((byte)Creature.BUBBLE, (ushort)(Global.map.list.list[it].x + 7 - 1),
                                    (ushort)(Global.map.list.list[it].y + 6 - 1));
                                Global.map.list.add_generic((byte)Creature.BUBBLE, (ushort)(Global.map.list.list[it].x + 7 + 1),
                                    (ushort)(Global.map.list.list[it].y + 6 - 1));
                            }
                            something_damage_player(1);
                            Global.sound_list.play((short)Sound.GURGLE);
                        }
                        else
                        {
                            something_damage_player(1);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Hurts the player by 1 on contact, subject to the RECOVER window.
        /// </summary>
        public static void spikes_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if ((creature_kind == (sbyte)Cons.CREATURE_VALUE) && (it == 0))
                    {
                        something_damage_player(1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns the level's light on once; further contact does nothing while the light is on. The
        /// player's NOLIGHT flag is cleared at the same time.
        /// </summary>
        public static void light_switch_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if ((it == 0) && (!Global.light_on))
                    {
                        Global.ega.dark_to_light();
                        Global.sound_list.play_music((short)Music.LIGHTMUS);
                        Global.light_on = true;
                        Global.map.list.list[it].flags[(int)Flag.NOLIGHT] = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirror of light_switch_program: turns the light off once and sets NOLIGHT on the player.
        /// </summary>
        public static void dark_switch_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if ((it == 0) && (Global.light_on))
                    {
                        Global.ega.light_to_dark();
                        Global.sound_list.play_music((short)Music.DARKMUS);
                        Global.light_on = false;
                        Global.map.list.list[it].flags[(int)Flag.NOLIGHT] = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// A wall for every mover except the player.
        /// </summary>
        public static void boundary_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (it != 0)
                    {
                        wall_program(message, it);
                    }
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it != 0)
                    {
                        wall_program(message, it);
                    }
                    break;
            }
        }

        /// <summary>
        /// Locked door. A standing player who touches it opens the lowest door tile of the column,
        /// replacing it with the door type's outline_terrain. The first tile costs a key: WHITEKEY
        /// for GREYDOOR, PURPKEY for PURPDOOR. After that, the tile below the remaining door is
        /// already outline terrain, so the remaining tiles open without a key, one per frame of
        /// contact. The door still acts as a wall meanwhile.
        /// </summary>
        public static void door_program(sbyte message, short it)
        {
            short terrain_number;
            short grid_y;
            short key;
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if ((it == 0) && (Global.map.list.list[it].stats[(int)Stat.GRAVITY].value == 0))
                    {
                        terrain_number = Global.map.grid[terrain_x, terrain_y];
                        switch (terrain_number)
                        {
                            case (short)Terrain.GREYDOOR:
                                key = (short)Creature.WHITEKEY;
                                break;
                            case (short)Terrain.PURPDOOR:
                                key = (short)Creature.PURPKEY;
                                break;
                            default:
                                key = 0;
                                break;
                        }
                        grid_y = terrain_y;
                        while (Global.map.grid[terrain_x, grid_y + 1] == terrain_number)
                        {
                            grid_y++;
                        }

                        if ((Global.map.grid[terrain_x, grid_y + 1] == Data.terrain[terrain_number].outline_terrain) || (take_away_object(key, 1, false)))
                        {
                            Global.map.grid[terrain_x, grid_y] = Data.terrain[terrain_number].outline_terrain;
                            Global.map.shape_grid[terrain_x, grid_y] = Data.terrain[Data.terrain[terrain_number].outline_terrain].shape_number;
                            // When the outline terrain is of type ONE_REPLACE_BOUNDARY, the shape
                            // of that terrain's own outline terrain is shown instead.
                            if (Data.terrain[Data.terrain[terrain_number].outline_terrain].shape_set == (sbyte)ChangeType.ONE_REPLACE_BOUNDARY)
                            {
                                Global.map.shape_grid[terrain_x, grid_y] = Data.terrain[Data.terrain[Data.terrain[terrain_number].outline_terrain].outline_terrain].shape_number;
                            }
                            Global.map.init_shape_count_line(grid_y);
                        }
                    }
                    wall_program(message, it);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    wall_program(message, it);
                    break;
            }
        }

        public static void red_open_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        short grid_x = 0;
                        short grid_y = 0;
                        bool changed = false;
                        // Opens every OPENRED tile and turns every CLOSERED into OPENBLUE. The sound only
                        // plays if something changed.
                        while (Global.map.continue_find((byte)Terrain.OPENRED, ref grid_x, ref grid_y))
                        {
                            Global.map.put((byte)Terrain.BACKGRND, grid_x, grid_y);
                            changed = true;
                        }
                        grid_x = 0;
                        grid_y = 0;
                        while (Global.map.continue_find((byte)Terrain.CLOSERED, ref grid_x, ref grid_y))
                        {
                            // CLOSERED tiles become OPENBLUE but are drawn with the WALL shape;
                            // blue_open_program clears them later.
                            Global.map.grid[grid_x, grid_y] = (byte)Terrain.OPENBLUE;
                            Global.map.shape_grid[grid_x, grid_y] = Data.terrain[(int)Terrain.WALL].shape_number;
                            Global.map.init_shape_count_line(grid_y);
                            changed = true;
                        }
                        if (changed)
                        {
                            Global.sound_list.play((short)Sound.CORRECT);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears every OPENBLUE tile when the player touches it, including the ones
        /// red_open_program made from CLOSERED. The sound plays only if any were found.
        /// </summary>
        public static void blue_open_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        short grid_x = 0;
                        short grid_y = 0;
                        bool changed = false;
                        while (Global.map.continue_find((byte)Terrain.OPENBLUE, ref grid_x, ref grid_y))
                        {
                            Global.map.put((byte)Terrain.BACKGRND, grid_x, grid_y);
                            changed = true;
                        }
                        if (changed)
                        {
                            Global.sound_list.play((short)Sound.CORRECT);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// A solid wall that only BOMBMIS can break. The bomb clears its tile and a BOMBWALL
        /// directly above and below it, each with a BIGBANG; other missiles only leave a BANG. The
        /// missile is removed either way.
        /// </summary>
        public static void bombwall_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    wall_program(message, it);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (creature_kind == (sbyte)Cons.MISSILE_VALUE)
                    {
                        switch (what)
                        {
                            case (short)Creature.SEEKMIS:
                            case (short)Creature.FLASHMIS:
                            case (short)Creature.BIGMIS:
                            case (short)Creature.SMALLMIS:
                                Global.map.list.add_generic((byte)Creature.BANG, (ushort)x, (ushort)y);
                                break;
                            case (short)Creature.BOMBMIS:
                                Global.map.list.add_generic((byte)Creature.BANG, (ushort)x, (ushort)y);
                                Global.sound_list.play((short)Sound.EXPLOSIO);
                                Global.map.list.add_generic((byte)Creature.BIGBANG, (ushort)(terrain_x << 4), (ushort)(terrain_y << 4));
                                Global.map.put((byte)Terrain.BACKGRND, terrain_x, terrain_y);
                                if (Global.map.grid[terrain_x, terrain_y - 1] == (short)Terrain.BOMBWALL)
                                {
                                    Global.map.list.add_generic((byte)Creature.BIGBANG, (ushort)(terrain_x << 4), (ushort)((terrain_y - 1) << 4));
                                    Global.map.put((byte)Terrain.BACKGRND, terrain_x, (short)(terrain_y - 1));
                                }
                                if (Global.map.grid[terrain_x, terrain_y + 1] == (short)Terrain.BOMBWALL)
                                {
                                    Global.map.list.add_generic((byte)Creature.BIGBANG, (ushort)(terrain_x << 4), (ushort)((terrain_y + 1) << 4));
                                    Global.map.put((byte)Terrain.BACKGRND, terrain_x, (short)(terrain_y + 1));
                                }
                                break;
                        }
                        Global.map.list.delete_no_drop((byte)it);
                    }
                    break;
            }
        }

        /// <summary>
        /// Force field. It is solid, hurts the player by 1 on contact (subject to RECOVER), and any
        /// of the five listed missiles knocks it down one stage. The missile is removed either way.
        /// </summary>
        public static void forcefld_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.MOVE_MESSAGE:
                    if (it == 0)
                    {
                        something_damage_player(1);
                    }
                    wall_program(message, it);
                    break;
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (creature_kind == (sbyte)Cons.MISSILE_VALUE)
                    {
                        switch (what)
                        {
                            case (short)Creature.BOMBMIS:
                            case (short)Creature.SEEKMIS:
                            case (short)Creature.FLASHMIS:
                            case (short)Creature.BIGMIS:
                            case (short)Creature.SMALLMIS:
                                Global.map.list.add_generic((byte)Creature.BANG, (ushort)(x), (ushort)(y));
                                Global.map.list.add_generic((byte)Creature.BIGBANG, (ushort)(terrain_x << 4), (ushort)(terrain_y << 4));
                                Global.sound_list.play((short)Sound.EXPLOSIO);
                                // Each hit weakens the force field by one step: FORCEFLD → FORCENOP →
                                // FORCEALM → FORCELST → open.
                                switch (Global.map.grid[terrain_x, terrain_y])
                                {
                                    case (byte)Terrain.FORCELST:
                                        Global.map.put((byte)Terrain.BACKGRND, terrain_x, terrain_y);
                                        break;
                                    case (byte)Terrain.FORCEALM:
                                        Global.map.put((byte)Terrain.FORCELST, terrain_x, terrain_y);
                                        break;
                                    case (byte)Terrain.FORCENOP:
                                        Global.map.put((byte)Terrain.FORCEALM, terrain_x, terrain_y);
                                        break;
                                    case (byte)Terrain.FORCEFLD:
                                        Global.map.put((byte)Terrain.FORCENOP, terrain_x, terrain_y);
                                        break;
                                }
                                break;
                        }
                        Global.map.list.delete_no_drop((byte)it);
                    }
                    break;
            }
        }

        /// <summary>
        /// Gives entry it, the player at every call here, a pickup of type item_number. A temporary
        /// list entry is created to read the type's SCORE and MISC. It becomes the inventory item
        /// when the player has none of that type; otherwise its amount is added and the entry is
        /// deleted. Amounts above 1 are multiplied by player_level. Example: MISC 5 at player_level
        /// 2 adds 10, while MISC 1 adds 1 at any level.
        /// </summary>
        public static void object_help(short item_number, short it)
        {
            creature_list_node_object p;
            short new_shoot = Global.map.list.add_generic((byte)item_number, 0, 0);
            add_score(Global.map.list.list[new_shoot].stats[(int)Stat.SCORE].value);
            p = Global.map.list.list[it].search(Global.map.list.list[new_shoot].creature_number);
            if (p == null)
            {
                if (!Global.map.list.delete_and_put((byte)new_shoot, ref p))
                {
                    HaltHelp.restore_halt();
                }
                Global.map.list.list[it].get(p);
                if (p.stats[(int)Stat.MISC].value > 1)
                {
                    p.stats[(int)Stat.LIFE].value = (short)(p.stats[(int)Stat.MISC].value * Global.player_level);
                }
                else
                {
                    p.stats[(int)Stat.LIFE].value = p.stats[(int)Stat.MISC].value;
                }
            }
            else
            {
                if (p.stats[(int)Stat.MISC].value > 1)
                {
                    p.stats[(int)Stat.LIFE].value += (short)(p.stats[(int)Stat.MISC].value * Global.player_level);
                }
                else
                {
                    p.stats[(int)Stat.LIFE].value += p.stats[(int)Stat.MISC].value;
                }
                Global.map.list.delete_no_drop((byte)new_shoot);
            }
        }

        public static void restore_terrain(short what)
        {
            short delta_shape;
            short shape_number = Data.terrain[what].shape_number;
            short g;
            short animations = Data.terrain[what].animation_shapes;
            g = Global.map.shape_grid[terrain_x, terrain_y];
            delta_shape = 0;
            // Counts how many animation frames the tile's current shape is past the base shape,
            // and replaces the tile with the matching variant BACKGRND, SKY, DARK or LEAVES.
            while (shape_number < g)
            {
                shape_number += animations;
                delta_shape++;
            }
            // Example: a base shape of 100 with 4 animation shapes and a tile shape of 108 takes
            // two steps, so the tile becomes DARK. Any other count leaves the tile unchanged.
            switch (delta_shape)
            {
                case 0:
                    Global.map.put((byte)Terrain.BACKGRND, terrain_x, terrain_y);
                    break;
                case 1:
                    Global.map.put((byte)Terrain.SKY, terrain_x, terrain_y);
                    break;
                case 2:
                    Global.map.put((byte)Terrain.DARK, terrain_x, terrain_y);
                    break;
                case 3:
                    Global.map.put((byte)Terrain.LEAVES, terrain_x, terrain_y);
                    break;
            }
        }

        /// <summary>
        /// Item tile: picking it up gives the item type that matches the tile through object_help
        /// and then clears the tile with restore_terrain.
        /// </summary>
        public static void generic_object_program(sbyte message, short it)
        {
            short object_type = 0;
            byte terrain_number;
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        terrain_number = Global.map.grid[terrain_x, terrain_y];
                        switch (terrain_number)
                        {
                            case (byte)Terrain.BOMBO:
                                object_type = (short)Creature.BOMBOBJ;
                                break;
                            case (byte)Terrain.SEEKO:
                                object_type = (short)Creature.SEEKOBJ;
                                break;
                            case (byte)Terrain.FLASHO:
                                object_type = (short)Creature.FLASHOBJ;
                                break;
                            case (byte)Terrain.MEGAO:
                                object_type = (short)Creature.MEGAOBJ;
                                break;
                            case (byte)Terrain.GEMO:
                                object_type = (short)Creature.GEMOBJ;
                                break;
                            case (byte)Terrain.CHEESEO:
                                object_type = (short)Creature.CHEESE;
                                break;
                            case (byte)Terrain.BOARDO:
                                object_type = (short)Creature.BOARD;
                                break;
                            case (byte)Terrain.BALLOONO:
                                object_type = (short)Creature.BALLOON;
                                break;
                            case (byte)Terrain.WKEYO:
                                object_type = (short)Creature.WHITEKEY;
                                break;
                            case (byte)Terrain.PKEYO:
                                object_type = (short)Creature.PURPKEY;
                                break;
                        }
                        object_help(object_type, 0);
                        restore_terrain(terrain_number);
                    }
                    break;
            }
        }

        /// <summary>
        /// Gives the ROPE item and turns the tile into WATER.
        /// </summary>
        public static void rope_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        object_help((short)Creature.ROPE, 0);
                        Global.map.put((byte)Terrain.WATER, terrain_x, terrain_y);
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the CHERRIES score, raises LIFE by player_level through the stat's add, and clears
        /// the tile.
        /// </summary>
        public static void cherry_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        add_score(Data.creature[(int)Creature.CHERRIES].stats[(int)Stat.SCORE]);
                        Global.sound_list.play((short)Sound.ALLRIGHT);
                        Global.map.list.list[it].stats[(int)Stat.LIFE].add(Global.player_level);
                        restore_terrain((short)Terrain.CHERRYO);
                    }
                    break;
            }
        }

        /// <summary>
        /// Like cherry_program but heals twice player_level.
        /// </summary>
        public static void bigheal_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        add_score(Data.creature[(int)Creature.BIGHEAL].stats[(int)Stat.SCORE]);
                        Global.sound_list.play((short)Sound.ALLRIGHT);
                        Global.map.list.list[it].stats[(int)Stat.LIFE].add((short)(Global.player_level << 1));
                        restore_terrain((short)Terrain.PPOTO);
                    }
                    break;
            }
        }

        /// <summary>
        /// Deals 2 * player_level through damage_player directly, so the poison hurts even during
        /// the RECOVER window.
        /// </summary>
        public static void poison_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        damage_player((short)(Global.player_level << 1));
                        restore_terrain((short)Terrain.GPOTO);
                    }
                    break;
            }
        }

        /// <summary>
        /// Raises both maximum and current LIFE by player_level.
        /// </summary>
        public static void extra_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        add_score(Data.creature[(int)Creature.EXTRA].stats[(int)Stat.SCORE]);
                        Global.sound_list.play((short)Sound.ALLRIGHT);
                        Global.map.list.list[it].stats[(int)Stat.LIFE].maximum += Global.player_level;
                        Global.map.list.list[it].stats[(int)Stat.LIFE].value += Global.player_level;
                        restore_terrain((short)Terrain.RPOTO);
                    }
                    break;
            }
        }

        /// <summary>
        /// Refills LIFE to its maximum.
        /// </summary>
        public static void grape_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        add_score(Data.creature[(int)Creature.GRAPES].stats[(int)Stat.SCORE]);
                        Global.sound_list.play((short)Sound.ALLRIGHT);
                        Global.map.list.list[it].stats[(int)Stat.LIFE].value = Global.map.list.list[it].stats[(int)Stat.LIFE].maximum;
                        restore_terrain((short)Terrain.GRAPEO);
                    }
                    break;
            }
        }

        /// <summary>
        /// Full heal and 100 points. The tile becomes SUN2, so this handler does not run for it
        /// again.
        /// </summary>
        public static void sun_program(sbyte message, short it)
        {
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if (it == 0)
                    {
                        add_score(100);
                        Global.sound_list.play((short)Sound.ALLRIGHT);
                        Global.map.list.list[it].stats[(int)Stat.LIFE].value = Global.map.list.list[it].stats[(int)Stat.LIFE].maximum;
                        Global.map.put((byte)Terrain.SUN2, terrain_x, terrain_y);
                    }
                    break;
            }
        }

        public static void endterr_program(sbyte message, short it)
        {
            short new_shoot;
            short grid_x = 0;
            short grid_y = 0;
            switch (message)
            {
                case (sbyte)ProgramCons.COLLISION_MESSAGE:
                    if ((it == 0) && (Global.map.list.list[0].search((short)Creature.CRYSTAL) != null))
                    {
                        // The final elf is spawned facing left with dialogue 16, and every ENDTERR
                        // tile is replaced by SKY.
                        new_shoot = Global.map.list.add_generic((byte)Creature.FMALEKID, 2016, 480);
                        // The rest happens only when the spawn returned an index. If it did not,
                        // the ENDTERR tiles stay and the next contact tries again.
                        if (new_shoot >= 0)
                        {
                            Global.map.list.list[new_shoot].direction = (sbyte)Cons.LEFT;
                            Global.map.list.list[new_shoot].stats[(int)Stat.TALK].value = 16;
                            while (Global.map.continue_find((byte)Terrain.ENDTERR, ref grid_x, ref grid_y))
                            {
                                Global.map.put((byte)Terrain.SKY, grid_x, grid_y);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills both tables with do-nothing defaults, then installs handlers by creature and
        /// terrain number. It must run before move_all_creatures, which calls through the tables
        /// directly. Several numbers share a handler: player_program serves three creature numbers
        /// and one_cycle_program serves fifteen.
        /// </summary>
        public static void init_programs()
        {
            for (count = 0; count < 256; count++)
            {
                creature_programs[count] = creature_nothing;
            }
            for (count = 0; count < 256; count++)
            {
                terrain_programs[count] = terrain_nothing;
            }
            creature_programs[0] = player_program;
            creature_programs[1] = player_program;
            creature_programs[4] = player_program;
            creature_programs[5] = elf_program;
            creature_programs[6] = elf_program;
            creature_programs[7] = elf_program;
            creature_programs[27] = elf_program;
            creature_programs[28] = elf_program;
            creature_programs[3] = purple_program;
            creature_programs[29] = snake_program;
            creature_programs[37] = snake_program;
            creature_programs[36] = goodrat_program;
            creature_programs[8] = bird_program;
            creature_programs[38] = bat_program;
            creature_programs[49] = armor_program;
            creature_programs[16] = flashmis_program;
            creature_programs[15] = seekmis_program;
            creature_programs[71] = smallmis_program;
            creature_programs[70] = bigmis_program;
            creature_programs[14] = bombmis_program;
            creature_programs[17] = cloudman_program;
            creature_programs[18] = one_cycle_program;
            creature_programs[19] = one_cycle_program;
            creature_programs[20] = one_cycle_program;
            creature_programs[31] = one_cycle_program;
            creature_programs[35] = one_cycle_program;
            creature_programs[54] = one_cycle_program;
            creature_programs[56] = one_cycle_program;
            creature_programs[58] = one_cycle_program;
            creature_programs[60] = one_cycle_program;
            creature_programs[62] = one_cycle_program;
            creature_programs[63] = one_cycle_program;
            creature_programs[64] = one_cycle_program;
            creature_programs[65] = one_cycle_program;
            creature_programs[66] = one_cycle_program;
            creature_programs[67] = one_cycle_program;
            creature_programs[34] = gorgimer_program;
            creature_programs[21] = death_program;
            creature_programs[25] = spring_program;
            creature_programs[2] = turtle_program;
            creature_programs[26] = bubble_program;
            creature_programs[48] = swing_program;
            creature_programs[30] = squid_program;
            creature_programs[33] = tollman_program;
            creature_programs[52] = board_program;
            creature_programs[51] = follow_balloon_program;
            creature_programs[50] = follow_balloon_program;
            creature_programs[68] = eye_program;
            creature_programs[69] = eyebody_program;
            creature_programs[53] = button_program;
            creature_programs[57] = button_program;
            creature_programs[55] = button_program;
            creature_programs[59] = button_program;
            creature_programs[61] = button_program;
            terrain_programs[2] = cloud_program;
            terrain_programs[38] = cloud_program;
            terrain_programs[39] = cloud_program;
            terrain_programs[11] = branch_program;
            terrain_programs[34] = branch_program;
            terrain_programs[37] = branch_program;
            terrain_programs[0] = wall_program;
            terrain_programs[4] = wall_program;
            terrain_programs[8] = wall_program;
            terrain_programs[15] = wall_program;
            terrain_programs[13] = wall_program;
            terrain_programs[19] = wall_program;
            terrain_programs[33] = wall_program;
            terrain_programs[35] = wall_program;
            terrain_programs[52] = wall_program;
            terrain_programs[54] = wall_program;
            terrain_programs[59] = wall_program;
            terrain_programs[21] = hill_right_diagonal_program;
            terrain_programs[20] = hill_right_diagonal_program;
            terrain_programs[17] = hill_left_diagonal_program;
            terrain_programs[18] = hill_left_diagonal_program;
            terrain_programs[9] = gate_program;
            terrain_programs[23] = water_program;
            terrain_programs[29] = light_switch_program;
            terrain_programs[43] = light_switch_program;
            terrain_programs[31] = dark_switch_program;
            terrain_programs[44] = dark_switch_program;
            terrain_programs[27] = spikes_program;
            terrain_programs[14] = boundary_program;
            terrain_programs[32] = boundary_program;
            terrain_programs[42] = boundary_program;
            terrain_programs[45] = door_program;
            terrain_programs[46] = door_program;
            terrain_programs[48] = red_open_program;
            terrain_programs[49] = blue_open_program;
            terrain_programs[50] = bombwall_program;
            terrain_programs[51] = forcefld_program;
            terrain_programs[56] = forcefld_program;
            terrain_programs[57] = forcefld_program;
            terrain_programs[58] = forcefld_program;
            terrain_programs[62] = generic_object_program;
            terrain_programs[63] = generic_object_program;
            terrain_programs[64] = generic_object_program;
            terrain_programs[65] = generic_object_program;
            terrain_programs[66] = generic_object_program;
            terrain_programs[74] = generic_object_program;
            terrain_programs[76] = generic_object_program;
            terrain_programs[77] = generic_object_program;
            terrain_programs[69] = generic_object_program;
            terrain_programs[70] = generic_object_program;
            terrain_programs[75] = rope_program;
            terrain_programs[67] = cherry_program;
            terrain_programs[68] = grape_program;
            terrain_programs[71] = bigheal_program;
            terrain_programs[72] = extra_program;
            terrain_programs[73] = poison_program;
            terrain_programs[3] = sun_program;
            terrain_programs[79] = endterr_program;
        }
    }
}
