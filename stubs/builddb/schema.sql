-- Stand-in for the vendor's build database, for MariaDB on this machine: database tut with
-- table Build (id, Number), read by FormAbout, and the local user it connects with.
CREATE DATABASE IF NOT EXISTS tut;
CREATE TABLE IF NOT EXISTS tut.Build (id INT PRIMARY KEY, Number VARCHAR(64) NOT NULL);
-- FormAbout connects as root with the password given in its connection string, over TCP.
ALTER USER 'root'@'localhost' IDENTIFIED VIA mysql_native_password USING PASSWORD('<password>') OR unix_socket;
