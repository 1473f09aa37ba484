-- A file written by version 6.0: older than 13, so the Premier upgrader raises it first; its
-- logins use the password of the system record.
UPDATE FileVersion SET MajorVersion = 6, MinorVersion = 0;
