-- Matching rules of the single (personal) mode; GamePlayData.LoadMatchData reads the rows by position (PlayerNum, WaitngTime, ExitTime, ShowTimeMin, ShowTimeMax).
CREATE TABLE Matching_PersonalMode (
  id INTEGER PRIMARY KEY,
  item TEXT,
  value REAL
);
-- 4 players: the single podium has 4 places (Settlement: startPosition[4 - rank]) and rank titles 1-4 (SettleResultPanel, SettleAddExpPanel).
INSERT INTO Matching_PersonalMode (id, item, value) VALUES
  (1, 'PlayerNum', 4),
  (2, 'WaitngTime', 10),
  (3, 'ExitTime', 30),
  (4, 'ShowTimeMin', 5),
  (5, 'ShowTimeMax', 15);

-- Matching rules of the team mode (same row order).
CREATE TABLE Matching_TeamMode (
  id INTEGER PRIMARY KEY,
  item TEXT,
  value REAL
);
INSERT INTO Matching_TeamMode (id, item, value) VALUES
  (1, 'PlayerNum', 6),
  (2, 'WaitngTime', 10),
  (3, 'ExitTime', 30),
  (4, 'ShowTimeMin', 5),
  (5, 'ShowTimeMax', 15);

-- Matching rules of the survival mode (rows 5, 6: AdditiveTime, GameTime).
CREATE TABLE Matching_SurvivalMode (
  id INTEGER PRIMARY KEY,
  item TEXT,
  value REAL
);
INSERT INTO Matching_SurvivalMode (id, item, value) VALUES
  (1, 'PlayerNum', 8),
  (2, 'WaitngTime', 10),
  (3, 'ExitTime', 30),
  (4, 'ShowTimeMin', 5),
  (5, 'ShowTimeMax', 15),
  (6, 'AdditiveTime', 60),
  (7, 'GameTime', 300);

-- Matching rules of the hunt mode (row 7: MinAINum).
CREATE TABLE Matching_HuntingMode (
  id INTEGER PRIMARY KEY,
  item TEXT,
  value REAL
);
INSERT INTO Matching_HuntingMode (id, item, value) VALUES
  (1, 'PlayerNum', 10),
  (2, 'WaitngTime', 10),
  (3, 'ExitTime', 30),
  (4, 'ShowTimeMin', 5),
  (5, 'ShowTimeMax', 15),
  (6, 'AdditiveTime', 60),
  (7, 'GameTime', 300),
  (8, 'MinAINum', 4);
