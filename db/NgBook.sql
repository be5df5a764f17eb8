-- Guestbook schema for PostgreSQL 15, reached by the data layer through the SQL Server
-- stand-in (stubs/SqlServer). Names are quoted so they keep the case the mappers read.
-- Every "stored procedure" is a function; the stand-in passes the values by position, so the
-- parameter order below is the order the callers use. Parameter names are lowercase, so they
-- never clash with the quoted column names. Safe to load again into the same database.

CREATE TABLE IF NOT EXISTS "Admins" (
    "ID"           serial PRIMARY KEY,
    "UserName"     varchar(50) NOT NULL UNIQUE,   -- _UserLogin looks one admin up by name
    "UserPassword" varchar(64),
    "ThemeForld"   varchar(50)
);

CREATE TABLE IF NOT EXISTS "Books" (
    "ID"         serial PRIMARY KEY,
    "Content"    text,
    "Title"      varchar(200),
    "IpAddress"  varchar(50),
    "NickName"   varchar(50),
    "Email"      varchar(100),
    "Face"       varchar(100),
    "UserPhoto"  varchar(200),
    "CreateTime" timestamp NOT NULL DEFAULT localtimestamp,
    "State"      int2 NOT NULL DEFAULT 0,          -- 1 = pinned
    "IsOpen"     bool NOT NULL DEFAULT true
);

-- No foreign key to "Books": Index deletes a message before its replies in one transaction.
CREATE TABLE IF NOT EXISTS "Replays" (
    "ID"         serial PRIMARY KEY,
    "Content"    text,
    "CreateTime" timestamp NOT NULL DEFAULT localtimestamp,
    "Book_ID"    int4 NOT NULL
);
CREATE INDEX IF NOT EXISTS "IX_Replays_Book_ID" ON "Replays" ("Book_ID");

-- Admins -----------------------------------------------------------------------------------
CREATE OR REPLACE FUNCTION "AdminsInsert"(user_name text, user_password text, theme_forld text)
RETURNS int4 LANGUAGE sql AS $$
    INSERT INTO "Admins" ("UserName", "UserPassword", "ThemeForld")
    VALUES (user_name, user_password, theme_forld) RETURNING "ID";
$$;

CREATE OR REPLACE FUNCTION "AdminsUpdate"(id int4, user_name text, user_password text, theme_forld text)
RETURNS void LANGUAGE sql AS $$
    UPDATE "Admins" SET "UserName" = user_name, "UserPassword" = user_password, "ThemeForld" = theme_forld
    WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "AdminsDelete"(id int4)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM "Admins" WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "AdminsSelect"(id int4)
RETURNS SETOF "Admins" LANGUAGE sql STABLE AS $$
    SELECT * FROM "Admins" WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "AdminsSelectAll"()
RETURNS SETOF "Admins" LANGUAGE sql STABLE AS $$
    SELECT * FROM "Admins" ORDER BY "ID";
$$;

CREATE OR REPLACE FUNCTION "_UserLogin"(user_name text)
RETURNS SETOF "Admins" LANGUAGE sql STABLE AS $$
    SELECT * FROM "Admins" WHERE "UserName" = user_name;
$$;

-- Books ------------------------------------------------------------------------------------
CREATE OR REPLACE FUNCTION "BooksInsert"(content text, title text, ip_address text, nick_name text,
    email text, face text, user_photo text, create_time timestamp, state int2, is_open bool)
RETURNS int4 LANGUAGE sql AS $$
    INSERT INTO "Books" ("Content", "Title", "IpAddress", "NickName", "Email", "Face", "UserPhoto",
                         "CreateTime", "State", "IsOpen")
    VALUES (content, title, ip_address, nick_name, email, face, user_photo,
            coalesce(create_time, localtimestamp), coalesce(state, 0), coalesce(is_open, true))
    RETURNING "ID";
$$;

CREATE OR REPLACE FUNCTION "BooksUpdate"(id int4, content text, title text, ip_address text, nick_name text,
    email text, face text, user_photo text, create_time timestamp, state int2, is_open bool)
RETURNS void LANGUAGE sql AS $$
    UPDATE "Books" SET "Content" = content, "Title" = title, "IpAddress" = ip_address,
        "NickName" = nick_name, "Email" = email, "Face" = face, "UserPhoto" = user_photo,
        "CreateTime" = create_time, "State" = state, "IsOpen" = is_open
    WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "BooksDelete"(id int4)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM "Books" WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "BooksSelect"(id int4)
RETURNS SETOF "Books" LANGUAGE sql STABLE AS $$
    SELECT * FROM "Books" WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "BooksSelectAll"()
RETURNS SETOF "Books" LANGUAGE sql STABLE AS $$
    SELECT * FROM "Books" ORDER BY "ID";
$$;

-- One page of messages: pinned first, then newest. show_type 1 = open messages only, 0 = all.
-- FriendCount is how many messages match, for paging.
CREATE OR REPLACE FUNCTION "_GetBooks"(page_index int4, page_size int4, show_type int4)
RETURNS TABLE ("ID" int4, "Content" text, "Title" varchar, "IpAddress" varchar, "NickName" varchar,
               "Email" varchar, "Face" varchar, "UserPhoto" varchar, "CreateTime" timestamp,
               "State" int2, "IsOpen" bool, "ReplayContent" text, "FriendCount" int4)
LANGUAGE sql STABLE AS $$
    SELECT b."ID", b."Content", b."Title", b."IpAddress", b."NickName", b."Email", b."Face",
           b."UserPhoto", b."CreateTime", b."State", b."IsOpen",
           (SELECT r."Content" FROM "Replays" r WHERE r."Book_ID" = b."ID" ORDER BY r."ID" DESC LIMIT 1),
           (count(*) OVER ())::int4
    FROM "Books" b
    WHERE show_type <> 1 OR b."IsOpen"
    ORDER BY b."State" = 1 DESC, b."CreateTime" DESC, b."ID" DESC
    LIMIT page_size OFFSET greatest(page_index - 1, 0) * page_size;
$$;

CREATE OR REPLACE FUNCTION "_TopBook"(id int4, state int2)
RETURNS void LANGUAGE sql AS $$
    UPDATE "Books" SET "State" = state WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "_HidBook"(id int4, is_open bool)
RETURNS void LANGUAGE sql AS $$
    UPDATE "Books" SET "IsOpen" = is_open WHERE "ID" = id;
$$;

-- Replays ----------------------------------------------------------------------------------
CREATE OR REPLACE FUNCTION "ReplaysInsert"(content text, create_time timestamp, book_id int4)
RETURNS int4 LANGUAGE sql AS $$
    INSERT INTO "Replays" ("Content", "CreateTime", "Book_ID")
    VALUES (content, coalesce(create_time, localtimestamp), book_id) RETURNING "ID";
$$;

CREATE OR REPLACE FUNCTION "ReplaysUpdate"(id int4, content text, create_time timestamp, book_id int4)
RETURNS void LANGUAGE sql AS $$
    UPDATE "Replays" SET "Content" = content, "CreateTime" = create_time, "Book_ID" = book_id
    WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "ReplaysDelete"(id int4)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM "Replays" WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "ReplaysSelect"(id int4)
RETURNS SETOF "Replays" LANGUAGE sql STABLE AS $$
    SELECT * FROM "Replays" WHERE "ID" = id;
$$;

CREATE OR REPLACE FUNCTION "ReplaysSelectAll"()
RETURNS SETOF "Replays" LANGUAGE sql STABLE AS $$
    SELECT * FROM "Replays" ORDER BY "ID";
$$;

-- The owner's reply: one per message, replaced when the owner answers again.
CREATE OR REPLACE FUNCTION "_ReplayBack"(content text, create_time timestamp, book_id int4)
RETURNS void LANGUAGE sql AS $$
    UPDATE "Replays" SET "Content" = content, "CreateTime" = coalesce(create_time, localtimestamp)
    WHERE "Book_ID" = book_id;
    INSERT INTO "Replays" ("Content", "CreateTime", "Book_ID")
    SELECT content, coalesce(create_time, localtimestamp), book_id
    WHERE NOT EXISTS (SELECT 1 FROM "Replays" WHERE "Book_ID" = book_id);
$$;

CREATE OR REPLACE FUNCTION "_DeleteReplayByBookID"(book_id int4)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM "Replays" WHERE "Book_ID" = book_id;
$$;
