-- Schema and first rows of the game database; run on every InitUserData with $userid.
CREATE TABLE IF NOT EXISTS gun (
    id INTEGER PRIMARY KEY,
    cost INTEGER NOT NULL,
    unlockLevel INTEGER NOT NULL,
    bulletCount INTEGER NOT NULL,
    interval REAL NOT NULL
);

CREATE TABLE IF NOT EXISTS hat (
    id INTEGER PRIMARY KEY,
    cost INTEGER NOT NULL,
    unlockLevel INTEGER NOT NULL
);

CREATE TABLE IF NOT EXISTS profile (
    userid TEXT PRIMARY KEY,
    playerId INTEGER NOT NULL DEFAULT 0,
    userLevel INTEGER NOT NULL DEFAULT 1,
    currentXp INTEGER NOT NULL DEFAULT 0,
    coin INTEGER NOT NULL DEFAULT 50,
    lives INTEGER NOT NULL DEFAULT 3,
    round INTEGER NOT NULL DEFAULT 0,
    currentScore INTEGER NOT NULL DEFAULT 0,
    highScore INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS user_gun (
    userid TEXT NOT NULL,
    gunId INTEGER NOT NULL,
    ownCount INTEGER NOT NULL DEFAULT 0,
    inuse INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (userid, gunId)
);

CREATE TABLE IF NOT EXISTS user_hat (
    userid TEXT NOT NULL,
    hatId INTEGER NOT NULL,
    ownCount INTEGER NOT NULL DEFAULT 0,
    inuse INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (userid, hatId)
);

-- id, cost (coins), unlockLevel, bulletCount, interval (s between shots)
INSERT OR IGNORE INTO gun (id, cost, unlockLevel, bulletCount, interval) VALUES
    (0, 0, 1, 6, 0.6),
    (1, 120, 2, 6, 0.5),
    (2, 250, 3, 7, 0.5),
    (3, 400, 4, 8, 0.45),
    (4, 600, 5, 8, 0.4),
    (5, 850, 6, 9, 0.4),
    (6, 1150, 8, 10, 0.35),
    (7, 1500, 10, 10, 0.3),
    (8, 2000, 11, 12, 0.3),
    (9, 2600, 14, 12, 0.25),
    (10, 3300, 15, 14, 0.25),
    (11, 4200, 18, 16, 0.2);

-- id, cost (coins), unlockLevel
INSERT OR IGNORE INTO hat (id, cost, unlockLevel) VALUES
    (0, 0, 1),
    (1, 80, 2),
    (2, 160, 3),
    (3, 260, 5),
    (4, 380, 7),
    (5, 520, 9),
    (6, 700, 11),
    (7, 900, 13),
    (8, 1150, 15),
    (9, 1500, 17);

-- A new user starts with the free gun 0 and hat 0 owned and in use.
INSERT OR IGNORE INTO profile (userid) VALUES ($userid);
INSERT OR IGNORE INTO user_gun (userid, gunId, ownCount, inuse) SELECT $userid, id, id = 0, id = 0 FROM gun;
INSERT OR IGNORE INTO user_hat (userid, hatId, ownCount, inuse) SELECT $userid, id, id = 0, id = 0 FROM hat;
