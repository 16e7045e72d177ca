-- Player levels: exp needed to pass the level, coin and diamond given on reaching it, unlock_mode the mode opened at that level (single / team / friend).
CREATE TABLE Level (
  level INTEGER PRIMARY KEY,
  exp INTEGER,
  coin INTEGER,
  diamond INTEGER,
  unlock_mode TEXT
);
INSERT INTO Level (level, exp, coin, diamond, unlock_mode) VALUES
  (1, 100, 250, 0, 'single'),
  (2, 250, 300, 0, ''),
  (3, 450, 350, 0, 'team'),
  (4, 700, 400, 0, ''),
  (5, 1000, 450, 10, 'friend'),
  (6, 1350, 500, 0, ''),
  (7, 1750, 550, 0, ''),
  (8, 2200, 600, 0, ''),
  (9, 2700, 650, 0, ''),
  (10, 3250, 700, 10, ''),
  (11, 3850, 750, 0, ''),
  (12, 4500, 800, 0, ''),
  (13, 5200, 850, 0, ''),
  (14, 5950, 900, 0, ''),
  (15, 6750, 950, 10, ''),
  (16, 7600, 1000, 0, ''),
  (17, 8500, 1050, 0, ''),
  (18, 9450, 1100, 0, ''),
  (19, 10450, 1150, 0, ''),
  (20, 11500, 1200, 10, ''),
  (21, 12600, 1250, 0, ''),
  (22, 13750, 1300, 0, ''),
  (23, 14950, 1350, 0, ''),
  (24, 16200, 1400, 0, ''),
  (25, 17500, 1450, 10, ''),
  (26, 18850, 1500, 0, ''),
  (27, 20250, 1550, 0, ''),
  (28, 21700, 1600, 0, ''),
  (29, 23200, 1650, 0, ''),
  (30, 24750, 1700, 10, '');

-- Ladder ranks (season rewards: type 1 coin, 3 diamond, 121-124 boxes; icon = the rank prefab; star_num = stars of the rank).
CREATE TABLE Ladder (
  id INTEGER PRIMARY KEY,
  rank_name TEXT,
  reward_num1 INTEGER,
  reward_type1 INTEGER,
  reward_num2 INTEGER,
  reward_type2 INTEGER,
  reward_num3 INTEGER,
  reward_type3 INTEGER,
  icon TEXT,
  star_num INTEGER
);
INSERT INTO Ladder (id, rank_name, reward_num1, reward_type1, reward_num2, reward_type2, reward_num3, reward_type3, icon, star_num) VALUES
  (1, '青铜', 500, 1, 10, 3, 1, 121, 'bronze', 3),
  (2, '白银', 1000, 1, 20, 3, 1, 122, 'silver', 4),
  (3, '黄金', 2000, 1, 30, 3, 1, 122, 'gold', 5),
  (4, '白金', 3000, 1, 50, 3, 1, 123, 'platina', 5),
  (5, '钻石', 5000, 1, 80, 3, 1, 123, 'diamond', 5),
  (6, '传奇', 8000, 1, 100, 3, 1, 124, 'legend', 5);

-- Score tiers of the single (pm_range) and team (tm_range) results.
CREATE TABLE BattleScore (
  id INTEGER PRIMARY KEY,
  item TEXT,
  pm_range INTEGER,
  tm_range INTEGER
);
INSERT INTO BattleScore (id, item, pm_range, tm_range) VALUES
  (1, 'C', 0, 0),
  (2, 'B', 200, 300),
  (3, 'A', 400, 600),
  (4, 'S', 700, 1000),
  (5, 'SS', 1000, 1500);

-- Hunt mode levels inside a match.
CREATE TABLE HuntingLevel (
  level INTEGER PRIMARY KEY,
  exp REAL,
  visibility REAL,
  repower_inc REAL,
  buff_time_inc REAL,
  safe_exp REAL,
  fog_of_war REAL
);
INSERT INTO HuntingLevel (level, exp, visibility, repower_inc, buff_time_inc, safe_exp, fog_of_war) VALUES
  (1, 100, 1.0, 1.0, 1.0, 50, 3.0),
  (2, 400, 1.1, 1.05, 1.1, 100, 3.3),
  (3, 900, 1.2, 1.1, 1.2, 150, 3.6),
  (4, 1600, 1.3, 1.15, 1.3, 200, 3.9),
  (5, 2500, 1.4, 1.2, 1.4, 250, 4.2),
  (6, 3600, 1.5, 1.25, 1.5, 300, 4.5),
  (7, 4900, 1.6, 1.3, 1.6, 350, 4.8),
  (8, 6400, 1.7, 1.35, 1.7, 400, 5.1),
  (9, 8100, 1.8, 1.4, 1.8, 450, 5.4),
  (10, 10000, 1.9, 1.45, 1.9, 500, 5.7);
