-- The shared settings and event database, <CommonApplicationData>\CALBEZA Software\CALBEZA.db
CREATE TABLE IF NOT EXISTS tblSettings (id INTEGER PRIMARY KEY AUTOINCREMENT, appCode INTEGER, user TEXT, key TEXT, value TEXT, type TEXT);
CREATE TABLE IF NOT EXISTS tblAppCodes (id INTEGER PRIMARY KEY AUTOINCREMENT, appCode INTEGER, description TEXT);
CREATE TABLE IF NOT EXISTS tblEvents (id INTEGER PRIMARY KEY AUTOINCREMENT, eventCode INTEGER, dateUtc TEXT, appCode INTEGER, user TEXT, machineName TEXT, note TEXT);
