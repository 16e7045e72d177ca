-- Props_PersonalMode: one row per prop, the row order gives the PropType value (row 1 = SpeedUp ... row 13 = ReversalPotion). type 1 attack 2 assist 4 buff; target 1 self 2 everyone else (Prop.usePropSuccess); value1 amount, value2 seconds; Probability of a box.
CREATE TABLE Props_PersonalMode (
  name TEXT,
  item TEXT,
  type INTEGER,
  target INTEGER,
  value1 REAL,
  value2 REAL,
  Probability REAL,
  bufftype INTEGER
);
INSERT INTO Props_PersonalMode (name, item, type, target, value1, value2, Probability, bufftype) VALUES
  ('加速', 'SpeedUp', 4, 1, 50, 5, 0.12, 1),
  ('生命药水', 'LifeforcePotion', 4, 1, 30, 0, 0.1, 1),
  ('能量药水', 'EnergyPotion', 4, 1, 30, 0, 0.1, 1),
  ('毒药', 'PoisonPotion', 1, 2, 20, 0, 0.08, 2),
  ('视野诅咒', 'BlindPotion', 1, 2, 50, 5, 0.06, 2),
  ('变身', 'Polymorph', 2, 1, 10, 8, 0.1, 1),
  ('减速药水', 'SlowPotion', 1, 2, 30, 5, 0.08, 2),
  ('香蕉', 'banana', 1, 2, 2, 0, 0.08, 2),
  ('炸弹', 'Bomb', 1, 2, 20, 2, 0.08, 2),
  ('蛛网', 'Cobweb', 1, 2, 3, 3, 0.08, 2),
  ('隐身药水', 'InvisblePotion', 2, 1, 5, 5, 0.04, 1),
  ('神谕药剂', 'OracleElixir', 2, 1, 5, 5, 0.04, 1),
  ('方向诅咒', 'ReversalPotion', 1, 2, 5, 5, 0.04, 2);

-- Props_TeamMode: one row per prop, the row order gives the PropType value (row 1 = SpeedUp ... row 13 = ReversalPotion). type 1 attack 2 assist 4 buff; target 1 self 2 everyone else (Prop.usePropSuccess); value1 amount, value2 seconds; Probability of a box.
CREATE TABLE Props_TeamMode (
  name TEXT,
  item TEXT,
  type INTEGER,
  target INTEGER,
  value1 REAL,
  value2 REAL,
  Probability REAL,
  BuffType INTEGER
);
INSERT INTO Props_TeamMode (name, item, type, target, value1, value2, Probability, BuffType) VALUES
  ('加速', 'SpeedUp', 4, 1, 50, 5, 0.12, 1),
  ('生命药水', 'LifeforcePotion', 4, 1, 30, 0, 0.1, 1),
  ('能量药水', 'EnergyPotion', 4, 1, 30, 0, 0.1, 1),
  ('毒药', 'PoisonPotion', 1, 2, 20, 0, 0.08, 2),
  ('视野诅咒', 'BlindPotion', 1, 2, 50, 5, 0.06, 2),
  ('变身', 'Polymorph', 2, 1, 10, 8, 0.1, 1),
  ('减速药水', 'SlowPotion', 1, 2, 30, 5, 0.08, 2),
  ('香蕉', 'banana', 1, 2, 2, 0, 0.08, 2),
  ('炸弹', 'Bomb', 1, 2, 20, 2, 0.08, 2),
  ('蛛网', 'Cobweb', 1, 2, 3, 3, 0.08, 2),
  ('隐身药水', 'InvisblePotion', 2, 1, 5, 5, 0.04, 1),
  ('神谕药剂', 'OracleElixir', 2, 1, 5, 5, 0.04, 1),
  ('方向诅咒', 'ReversalPotion', 1, 2, 5, 5, 0.04, 2);

-- Props_SurvivalMode: one row per prop, the row order gives the PropType value (row 1 = SpeedUp ... row 13 = ReversalPotion). type 1 attack 2 assist 4 buff; target 1 self 2 everyone else (Prop.usePropSuccess); value1 amount, value2 seconds; Probability of a box.
CREATE TABLE Props_SurvivalMode (
  name TEXT,
  item TEXT,
  type INTEGER,
  target INTEGER,
  value1 REAL,
  value2 REAL,
  Probability REAL,
  BuffType INTEGER
);
INSERT INTO Props_SurvivalMode (name, item, type, target, value1, value2, Probability, BuffType) VALUES
  ('加速', 'SpeedUp', 4, 1, 50, 5, 0.12, 1),
  ('生命药水', 'LifeforcePotion', 4, 1, 30, 0, 0.1, 1),
  ('能量药水', 'EnergyPotion', 4, 1, 30, 0, 0.1, 1),
  ('毒药', 'PoisonPotion', 1, 2, 20, 0, 0.08, 2),
  ('视野诅咒', 'BlindPotion', 1, 2, 50, 5, 0.06, 2),
  ('变身', 'Polymorph', 2, 1, 10, 8, 0.1, 1),
  ('减速药水', 'SlowPotion', 1, 2, 30, 5, 0.08, 2),
  ('香蕉', 'banana', 1, 2, 2, 0, 0.08, 2),
  ('炸弹', 'Bomb', 1, 2, 20, 2, 0.08, 2),
  ('蛛网', 'Cobweb', 1, 2, 3, 3, 0.08, 2),
  ('隐身药水', 'InvisblePotion', 2, 1, 5, 5, 0.04, 1),
  ('神谕药剂', 'OracleElixir', 2, 1, 5, 5, 0.04, 1),
  ('方向诅咒', 'ReversalPotion', 1, 2, 5, 5, 0.04, 2);

-- Props_HuntingMode: one row per prop, the row order gives the PropType value (row 1 = SpeedUp ... row 13 = ReversalPotion). type 1 attack 2 assist 4 buff; target 1 self 2 everyone else (Prop.usePropSuccess); value1 amount, value2 seconds; Probability of a box.
CREATE TABLE Props_HuntingMode (
  name TEXT,
  item TEXT,
  type INTEGER,
  target INTEGER,
  value1 REAL,
  value2 REAL,
  Probability REAL,
  bufftype INTEGER
);
INSERT INTO Props_HuntingMode (name, item, type, target, value1, value2, Probability, bufftype) VALUES
  ('加速', 'SpeedUp', 4, 1, 50, 5, 0.12, 1),
  ('生命药水', 'LifeforcePotion', 4, 1, 30, 0, 0.1, 1),
  ('能量药水', 'EnergyPotion', 4, 1, 30, 0, 0.1, 1),
  ('毒药', 'PoisonPotion', 1, 2, 20, 0, 0.08, 2),
  ('视野诅咒', 'BlindPotion', 1, 2, 50, 5, 0.06, 2),
  ('变身', 'Polymorph', 2, 1, 10, 8, 0.1, 1),
  ('减速药水', 'SlowPotion', 1, 2, 30, 5, 0.08, 2),
  ('香蕉', 'banana', 1, 2, 2, 0, 0.08, 2),
  ('炸弹', 'Bomb', 1, 2, 20, 2, 0.08, 2),
  ('蛛网', 'Cobweb', 1, 2, 3, 3, 0.08, 2),
  ('隐身药水', 'InvisblePotion', 2, 1, 5, 5, 0.04, 1),
  ('神谕药剂', 'OracleElixir', 2, 1, 5, 5, 0.04, 1),
  ('方向诅咒', 'ReversalPotion', 1, 2, 5, 5, 0.04, 2);
