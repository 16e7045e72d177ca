-- Sign-in rewards (reward_type = SignInRewardType: 1 coin, 2 diamond, 3 resurrection cards, 4 the month's role). show_num > 0: reward for signing in on `day` days of the month; show_num < 0: the daily reward of day `day`, between min_num and max_num.
CREATE TABLE Sighin (
  reward_id INTEGER PRIMARY KEY,
  reward_type INTEGER,
  show_num INTEGER,
  min_num INTEGER,
  max_num INTEGER,
  day INTEGER
);
INSERT INTO Sighin (reward_id, reward_type, show_num, min_num, max_num, day) VALUES
  (1, 1, 500, 500, 500, 3),
  (2, 2, 20, 20, 20, 7),
  (3, 3, 2, 2, 2, 14),
  (4, 4, 1, 1, 1, 22),
  (101, 1, -1, 100, 300, 1),
  (102, 1, -1, 100, 300, 2),
  (103, 1, -1, 100, 300, 3),
  (104, 1, -1, 100, 300, 4),
  (105, 2, -1, 5, 10, 5),
  (106, 1, -1, 100, 300, 6),
  (107, 1, -1, 100, 300, 7),
  (108, 1, -1, 100, 300, 8),
  (109, 1, -1, 100, 300, 9),
  (110, 2, -1, 5, 10, 10),
  (111, 1, -1, 100, 300, 11),
  (112, 1, -1, 100, 300, 12),
  (113, 1, -1, 100, 300, 13),
  (114, 1, -1, 100, 300, 14),
  (115, 2, -1, 5, 10, 15),
  (116, 1, -1, 100, 300, 16),
  (117, 1, -1, 100, 300, 17),
  (118, 1, -1, 100, 300, 18),
  (119, 1, -1, 100, 300, 19),
  (120, 2, -1, 5, 10, 20),
  (121, 1, -1, 100, 300, 21),
  (122, 1, -1, 100, 300, 22),
  (123, 1, -1, 100, 300, 23),
  (124, 1, -1, 100, 300, 24),
  (125, 2, -1, 5, 10, 25),
  (126, 1, -1, 100, 300, 26),
  (127, 1, -1, 100, 300, 27),
  (128, 1, -1, 100, 300, 28),
  (129, 1, -1, 100, 300, 29),
  (130, 2, -1, 5, 10, 30),
  (131, 1, -1, 100, 300, 31);

-- Daily tasks: target_num to reach, activity (liveness) given, reward (type 1 coin, 3 diamond).
CREATE TABLE Mission (
  id INTEGER PRIMARY KEY,
  name TEXT,
  "desc" TEXT,
  target_num INTEGER,
  activity INTEGER,
  reward_type INTEGER,
  reward_num INTEGER,
  icon TEXT
);
INSERT INTO Mission (id, name, "desc", target_num, activity, reward_type, reward_num, icon) VALUES
  (1, '初来乍到', '完成1局任意模式', 1, 20, 1, 200, 'Mission_Play'),
  (2, '身经百战', '完成3局任意模式', 3, 20, 1, 500, 'Mission_Play'),
  (3, '躲猫猫高手', '在个人模式中获得1次前三', 1, 20, 3, 10, 'Mission_Single'),
  (4, '团结就是力量', '在组队模式中获胜1次', 1, 20, 3, 10, 'Mission_Team'),
  (5, '猎魔人', '在狩猎模式中击杀3次', 3, 20, 1, 300, 'Mission_Hunt'),
  (6, '开箱达人', '打开1个宝箱', 1, 20, 1, 200, 'Mission_Box');

-- Daily liveness rewards: reached at `activity` points.
CREATE TABLE ActivityReward (
  id INTEGER PRIMARY KEY,
  activity INTEGER,
  "desc" TEXT,
  reward_num1 INTEGER,
  reward_type1 INTEGER,
  reward_num2 INTEGER,
  reward_type2 INTEGER,
  reward_num3 INTEGER,
  reward_type3 INTEGER,
  icon TEXT
);
INSERT INTO ActivityReward (id, activity, "desc", reward_num1, reward_type1, reward_num2, reward_type2, reward_num3, reward_type3, icon) VALUES
  (1, 20, '活跃度达到20', 200, 1, 0, 0, 0, 0, 'Liveness1'),
  (2, 40, '活跃度达到40', 500, 1, 5, 3, 0, 0, 'Liveness2'),
  (3, 60, '活跃度达到60', 800, 1, 10, 3, 1, 121, 'Liveness3'),
  (4, 100, '活跃度达到100', 1000, 1, 20, 3, 1, 122, 'Liveness4');
