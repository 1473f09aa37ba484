-- The version that wrote the file, and its compliance region (61: Australia).
CREATE TABLE FileVersion (MajorVersion SHORT, MinorVersion SHORT, ComplianceRegion SHORT);
INSERT INTO FileVersion VALUES (19, 5, 61);
