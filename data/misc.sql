-- Countries: name → flag sprite (Resources Game/ensign/<item>).
CREATE TABLE Flag (
  name TEXT PRIMARY KEY,
  item TEXT
);
INSERT INTO Flag (name, item) VALUES
  ('中国', 'China'),
  ('美国', 'USA'),
  ('日本', 'Japan'),
  ('韩国', 'Korea'),
  ('英国', 'UK');

-- Kill streak texts of the survival mode (the last kill_num is the "legendary" one).
CREATE TABLE MultiKillDisc (
  id INTEGER PRIMARY KEY,
  kill_num INTEGER,
  chs_des TEXT,
  eng_des TEXT
);
INSERT INTO MultiKillDisc (id, kill_num, chs_des, eng_des) VALUES
  (1, 2, '双杀', 'Double Kill'),
  (2, 3, '三杀', 'Triple Kill'),
  (3, 4, '四杀', 'Quadra Kill'),
  (4, 5, '超神', 'Legendary');

-- Tutorial hunt games 1 and 2: AI speeds, chance to point at the angel / ghost, game seconds.
CREATE TABLE Beginning (
  battle_num INTEGER PRIMARY KEY,
  ai_normal_speed REAL,
  ai_fast_speed REAL,
  find_angel_pro REAL,
  find_ghost_pro REAL,
  game_time REAL
);
INSERT INTO Beginning (battle_num, ai_normal_speed, ai_fast_speed, find_angel_pro, find_ghost_pro, game_time) VALUES
  (1, 3, 6, 0.3, 0.3, 180),
  (2, 4, 8, 0.2, 0.2, 240);

-- Maps (name = the file data/maps/<name>.json): game_mode lists the modes (1 single, 2 team, 3 survival, 5 hunt), polymorph_type the props a player can turn into, safe_point "x,y;..." road cells the AI flees to, map_type the music.
CREATE TABLE Map (
  id INTEGER PRIMARY KEY,
  name TEXT,
  map_name TEXT,
  game_mode TEXT,
  polymorph_type TEXT,
  safe_point TEXT,
  map_type TEXT
);
INSERT INTO Map (id, name, map_name, game_mode, polymorph_type, safe_point, map_type) VALUES
  (1, 'Park', '公园', '1,2,3,5', 'Tree,Stone,Bench', '2,2;17,2;2,11;17,11;9,4;10,10', 'grass'),
  (2, 'IceGround', '冰原', '1,2,3,5', 'Snowman,IceBlock,Tree', '2,2;17,2;2,11;17,11;9,4;10,10', 'ice'),
  (3, 'Tomb', '墓地', '1,2,3,5', 'Tombstone,Coffin,Tree', '2,2;17,2;2,11;17,11;9,3;10,10', 'tomb');
