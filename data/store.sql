-- Store: get_item = knapsack item id (1 = coins), get_num how many; currency 1 coin 2 diamond, price; for_sale 1 sold in the shop; store_type coin / prop / box (runes, rune dust and lottery tickets are props not for sale: the game maps their item ids to store ids from the prop and box rows). Fixed ids used by the game: 1 rename card, 2 small horn, 8 resurrection card, 10-15 runes, 16-19 boxes, 20-22 exp cards, 23 rune dust, 24 and 25 lottery tickets (24: price of a normal draw).
CREATE TABLE Store (
  id INTEGER PRIMARY KEY,
  item TEXT,
  get_item INTEGER,
  name TEXT,
  get_num INTEGER,
  currency INTEGER,
  price REAL,
  "index" INTEGER,
  description TEXT,
  icon TEXT,
  for_sale INTEGER,
  store_type TEXT
);
INSERT INTO Store (id, item, get_item, name, get_num, currency, price, "index", description, icon, for_sale, store_type) VALUES
  (1, 'ChangeNameCard', 101, '改名卡', 1, 2, 100, 1, '可以修改一次昵称', 'ChangeNameCard', 1, 'prop'),
  (2, 'SmallHorn', 102, '小喇叭', 1, 1, 500, 2, '在世界留言板发一条留言', 'SmallHorn', 1, 'prop'),
  (3, 'Coin1000', 1, '1000金币', 1000, 2, 10, 1, '用10钻石购买1000金币', 'Coin1', 1, 'coin'),
  (4, 'Coin5500', 1, '5500金币', 5500, 2, 50, 2, '用50钻石购买5500金币', 'Coin2', 1, 'coin'),
  (5, 'Coin12000', 1, '12000金币', 12000, 2, 100, 3, '用100钻石购买12000金币', 'Coin3', 1, 'coin'),
  (6, 'Coin65000', 1, '65000金币', 65000, 2, 500, 4, '用500钻石购买65000金币', 'Coin4', 1, 'coin'),
  (7, 'Coin140000', 1, '140000金币', 140000, 2, 1000, 5, '用1000钻石购买140000金币', 'Coin5', 1, 'coin'),
  (8, 'ResurrectionCard', 103, '无损复活卡', 1, 2, 20, 3, '狩猎模式中原地复活', 'ResurrectionCard', 1, 'prop'),
  (9, 'ResurrectionCard5', 103, '无损复活卡x5', 5, 2, 90, 4, '狩猎模式中原地复活（5张）', 'ResurrectionCard', 1, 'prop'),
  (10, 'RuneA', 111, '符文A', 1, 2, 0, 10, '用于提升A品质角色的等级', 'RuneA', 0, 'prop'),
  (11, 'RuneB', 112, '符文B', 1, 2, 0, 11, '用于提升B品质角色的等级', 'RuneB', 0, 'prop'),
  (12, 'RuneC', 113, '符文C', 1, 2, 0, 12, '用于提升C品质角色的等级', 'RuneC', 0, 'prop'),
  (13, 'RuneD', 114, '符文D', 1, 2, 0, 13, '用于提升D品质角色的等级', 'RuneD', 0, 'prop'),
  (14, 'RuneR', 115, '符文R', 1, 2, 0, 14, '用于提升R品质角色的等级', 'RuneR', 0, 'prop'),
  (15, 'RuneS', 116, '符文S', 1, 2, 0, 15, '用于提升S品质角色的等级', 'RuneS', 0, 'prop'),
  (16, 'Bronze_Box', 121, '青铜宝箱', 1, 1, 2000, 1, '随机获得符文', 'Bronze_Box', 1, 'box'),
  (17, 'Silver_Box', 122, '白银宝箱', 1, 2, 60, 2, '随机获得较多符文', 'Silver_Box', 1, 'box'),
  (18, 'Gold_Box', 123, '黄金宝箱', 1, 2, 180, 3, '随机获得大量符文，有机会获得角色', 'Gold_Box', 1, 'box'),
  (19, 'Ghost_Box', 124, '幽灵宝箱', 1, 2, 300, 4, '必定获得稀有符文，有机会获得角色', 'Ghost_Box', 1, 'box'),
  (20, 'DoubleExp_Day3', 104, '双倍经验卡（3天）', 1, 2, 50, 5, '3天内对局经验翻倍', 'DoubleExp_Day3', 1, 'prop'),
  (21, 'DoubleExp_Day7', 105, '双倍经验卡（7天）', 1, 2, 100, 6, '7天内对局经验翻倍', 'DoubleExp_Day7', 1, 'prop'),
  (22, 'DoubleExp_Times', 106, '双倍经验卡（10场）', 1, 1, 1000, 7, '之后10场对局经验翻倍', 'DoubleExp_Times', 1, 'prop'),
  (23, 'RuneDusty', 117, '符文尘', 1, 2, 0, 16, '分解符文获得，用于合成符文', 'RuneDusty', 0, 'prop'),
  (24, 'CommonRaffleTickets', 131, '普通抽奖券', 1, 1, 1000, 17, '普通转盘抽奖一次', 'CommonRaffleTickets', 0, 'prop'),
  (25, 'SupperRaffleTickets', 132, '终极抽奖券', 1, 2, 100, 18, '终极转盘抽奖一次', 'SupperRaffleTickets', 0, 'prop');

-- Lucky wheel slots: item 2 = a role (which one is in the player data "lts"), else a knapsack item id; num how many; chance = weight of the draw.
CREATE TABLE lottery (
  id INTEGER PRIMARY KEY,
  item INTEGER,
  quality TEXT,
  num INTEGER,
  chance INTEGER
);
INSERT INTO lottery (id, item, quality, num, chance) VALUES
  (1, 2, 'S', 1, 3),
  (2, 2, 'A', 1, 5),
  (3, 111, 'A', 5, 14),
  (4, 112, 'B', 5, 14),
  (5, 113, 'C', 3, 12),
  (6, 114, 'D', 3, 12),
  (7, 115, 'R', 1, 6),
  (8, 116, 'S', 1, 6),
  (9, 117, 'A', 20, 10),
  (10, 101, 'A', 1, 6),
  (11, 102, 'A', 3, 6),
  (12, 103, 'A', 1, 6);

-- Price of the n-th super draw of the day (cost_type 2 = diamonds).
CREATE TABLE SuperLotteryCost (
  times INTEGER PRIMARY KEY,
  cost_type INTEGER,
  cost INTEGER
);
INSERT INTO SuperLotteryCost (times, cost_type, cost) VALUES
  (1, 2, 100),
  (2, 2, 150),
  (3, 2, 200),
  (4, 2, 250),
  (5, 2, 300);
