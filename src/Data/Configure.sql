-- Configure.sdf: settings, the subjects' repositories and the code conversions of the CSV import.
CREATE TABLE settings (
  name nvarchar(100) NOT NULL PRIMARY KEY,
  value nvarchar(255),
  contents nvarchar(255),
  created datetime,
  modified datetime);
INSERT INTO settings (name, value, contents) VALUES ('CurrentKyoka', 'Math', '数学');

-- {root} stands for the root folder (ClsDB.GetSysavelRoot()).
CREATE TABLE repositories (
  code nvarchar(50) NOT NULL PRIMARY KEY,
  title nvarchar(100),
  installed int,
  question_path nvarchar(255),
  my_question_path nvarchar(255),
  print_path nvarchar(255),
  my_print_path nvarchar(255),
  image_path nvarchar(255));
INSERT INTO repositories (code, title, installed, question_path, print_path, image_path) VALUES
  ('Math', '数学', 1, '{root}\sysavelHS\Math_問題', '{root}\sysavelHS\Math_プリント', '{root}\sysavelHS\Math_画像集'),
  ('Science', '理科', 1, '{root}\sysavelHS\Science_問題', '{root}\sysavelHS\Science_プリント', '{root}\sysavelHS\Science_画像集'),
  ('Physical', '物理', 1, '{root}\sysavelHS\Physical_問題', '{root}\sysavelHS\Physical_プリント', '{root}\sysavelHS\Physical_画像集'),
  ('Chemistry', '化学', 1, '{root}\sysavelHS\Chemistry_問題', '{root}\sysavelHS\Chemistry_プリント', '{root}\sysavelHS\Chemistry_画像集'),
  ('Biology', '生物', 1, '{root}\sysavelHS\Biology_問題', '{root}\sysavelHS\Biology_プリント', '{root}\sysavelHS\Biology_画像集'),
  ('Earth', '地学', 1, '{root}\sysavelHS\Earth_問題', '{root}\sysavelHS\Earth_プリント', '{root}\sysavelHS\Earth_画像集'),
  ('Human', '人間科学', 1, '{root}\sysavelHS\Human_問題', '{root}\sysavelHS\Human_プリント', '{root}\sysavelHS\Human_画像集');

-- Code conversions: ClsDB reads value (column 3) and class (column 4). For 問題種, class 2 fills
-- the placeholder n and class 3 the placeholders n and m from the type number.
CREATE TABLE PropertyConv (
  id int NOT NULL PRIMARY KEY,
  bunrui nvarchar(100),
  kigo nvarchar(50),
  value nvarchar(255),
  class nvarchar(10));
INSERT INTO PropertyConv (id, bunrui, kigo, value, class) VALUES
  (1, '教科・科目', 'M', '数学', '1'),
  (2, '教科・科目', 'S', '理科', '1'),
  (3, '教科・科目', 'Ph', '物理', '1'),
  (4, '教科・科目', 'Ch', '化学', '1'),
  (5, '教科・科目', 'Bi', '生物', '1'),
  (6, '教科・科目', 'Ea', '地学', '1'),
  (7, '教科・科目', 'Ou', '人間科学', '1'),
  (11, '学校種', 'JH', '中高一貫', '1'),
  (12, '学校種', 'H', '高校', '1'),
  (21, '収録冊子（分類）', 'TX', 'テキスト', '1'),
  (22, '収録冊子（分類）', 'EX', '問題集', '1'),
  (31, '教科', 'M1', '数学Ⅰ', '1'),
  (32, '教科', 'MA', '数学A', '1'),
  (41, '問題種', 'StA', 'スタンダードA（n）', '2'),
  (42, '問題種', 'StB', 'スタンダードB（n）', '2'),
  (43, '問題種', 'StC', 'スタンダードC（n）', '2'),
  (44, '問題種', 'StD', 'スタンダードD（n）', '2'),
  (45, '問題種', 'StE', 'スタンダードE（n）', '2'),
  (46, '問題種', 'Sm', 'まとめ（n）', '2'),
  (47, '問題種', 'Bu', '分野別（n）', '2'),
  (48, '問題種', 'Sy', 'システム（n-m）', '3'),
  (49, '問題種', 'Su', '総合（n-m）', '3'),
  (51, '著作権', 'C1', '自社', '1'),
  (52, '著作権', 'C2', '他社', '1'),
  (61, '難易度', 'D1', '易', '1'),
  (62, '難易度', 'D2', '標準', '1'),
  (63, '難易度', 'D3', '難', '1');
