-- The master server's accounts (MasterServer.cs). Salts are integers; the numbers a login reads
-- default to 0, since account creation leaves them out.
CREATE TABLE UserInfo (
    UserName     TEXT PRIMARY KEY,
    EmailAddress TEXT,
    FirstName    TEXT,
    LastName     TEXT,
    LastLogin    TEXT,
    MoneyTotal   INTEGER NOT NULL DEFAULT 0,
    Wins         INTEGER NOT NULL DEFAULT 0,
    Losses       INTEGER NOT NULL DEFAULT 0,
    Score        INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Login (
    UserName   TEXT PRIMARY KEY,
    Password   TEXT,
    SecurityQ1 TEXT,
    SecurityQ2 TEXT,
    SaltP      INTEGER,
    SaltS1     INTEGER,
    SaltS2     INTEGER
);
