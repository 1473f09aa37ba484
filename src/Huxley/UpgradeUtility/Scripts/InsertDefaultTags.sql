-- Default tags.
INSERT INTO [Tag] ([Label]) VALUES (N'A')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'B')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'C')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'D')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'E')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'F')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'G')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'H')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'I')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'J')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'K')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'L')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'M')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'N')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'O')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'P')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'Q')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'R')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'S')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'T')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'U')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'V')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'W')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'X')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'Y')
GO
INSERT INTO [Tag] ([Label]) VALUES (N'Z')
GO
